/*
 * Wraps a native Check with the amounts used for totalling and tendering, plus a course number,
 * for use on the managed side. Clone makes a shallow copy, and because Check is a struct, the copy
 * gets its own CheckInfo value.
 */
using System;
using Renrotec.QSRLibrary.Data;

namespace Renrotec.QSRLibrary.Data
{
    [Serializable]
    public class KitchenCheck:ICloneable
    {
        /// <summary>
        /// The amounts are float, the same type as the Single parameters of the native TotalCheck
        /// and TenderCheck calls.
        /// </summary>
        private float subtotal;
        private float tax;
        private float total;
        private float tender;
        private float change;

        public Check CheckInfo;

        public KitchenCheck(Check check)
        {
            this.CheckInfo = check;
        }
        public KitchenCheck()
        { 
        }
        public float Subtotal
        {
            get { return this.subtotal; }
            set { this.subtotal = value; }
        }
        public float Tax
        {
            get { return this.tax; }
            set { this.tax = value; }
        }
        public float Total
        {
            get { return this.total; }
            set { this.total = value; }
        }
        public float Tender
        {
            get { return this.tender; }
            set { this.tender = value; }
        }
        public float Change
        {
            get { return this.change; }
            set { this.change = value; }
        }

        public int CourseNumber { get; set; }

        /// <summary>
        /// Used as log text. After the parameterless constructor, CustomerName is null, and
        /// string.Format prints it as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("CheckNumber = {0}, Table Number = {1}, Guest Name = {2}",
                this.CheckInfo.CheckNumber, this.CheckInfo.TableNumber, this.CheckInfo.CustomerName);
        }
        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
