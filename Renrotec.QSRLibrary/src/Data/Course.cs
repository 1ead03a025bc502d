/*
 * Lays out one course, passed by reference to the native NewCourse call, naming its terminal and
 * destination.
 */
using System;
using System.Runtime.InteropServices;

namespace Renrotec.QSRLibrary.Data
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 8)]
    [Serializable()]
    public struct Course
    {
        public int CourseNumber;
        public int Terminal;
        public int DestinationId;
    }
}
