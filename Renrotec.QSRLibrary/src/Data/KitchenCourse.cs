/*
 * Pairs a course with its parent check for managed-side tracking. The check-based constructor
 * builds a new Course whose terminal and destination come from the check. Equals compares check
 * number and course number, and the hash uses only the course number; this stays consistent
 * because equal objects share a course number.
 */
using System;
using Renrotec.QSRLibrary.Data;

namespace Renrotec.QSRLibrary.Data
{
    public class KitchenCourse:ICloneable
    {
        public Check CheckInfo;
        public Course CourseInfo;

        public KitchenCourse()
        {
        }
        public KitchenCourse(int courseNumber, Check check)
        {
            this.CourseInfo=new Course()
            {
                CourseNumber=courseNumber,
                DestinationId=check.DestinationId,
                Terminal=check.Terminal,
            };
            // CheckNumber is stored apart from CheckInfo, and Equals reads this property. Changing
            // one does not update the other.
            this.CheckNumber = check.CheckNumber;
            this.CheckInfo = check;
        }

        public int CheckNumber { get; set; }

        public override string ToString()
        {
            return string.Format("CheckNumber: {0}, CourseNumber: {1}, Destination: {2}",
                this.CheckNumber, this.CourseInfo.CourseNumber,this.CourseInfo.DestinationId);
        }
        public override int GetHashCode()
        {
            return this.CourseInfo.CourseNumber.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            KitchenCourse kc = obj as KitchenCourse;
            if (kc == null)
                return false;
            if (this.CheckNumber != kc.CheckNumber)
                return false;
            return this.CourseInfo.CourseNumber == kc.CourseInfo.CourseNumber;
        }

        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();

        }

        #endregion
    }
}
