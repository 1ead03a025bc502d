/*
 * Lays out one check so it can be passed by reference to the native NewCheck and NewCourse calls,
 * with fixed-length Unicode text fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Renrotec.QSRLibrary.Data
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 8)]
    [Serializable()]
    public struct Check
    {
        public int CheckNumber;
        public int Terminal;
        public int DestinationId;
        public int TableNumber;
        public int ServerId;
        public int TentNumber;
        public Byte Training;
        /// <summary>
        /// SizeConst counts UTF-16 characters including the terminator, so at most 30 characters of
        /// the server name reach native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string ServerName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string CustomerName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string TableName;
    }
}
