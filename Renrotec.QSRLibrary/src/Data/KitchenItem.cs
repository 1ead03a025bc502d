/*
 * Wraps a native Item with its check number, course number and a kitchen-side identifier. Equality
 * and hashing rest only on KitchenItemId, never on item contents.
 */
using System;

namespace Renrotec.QSRLibrary.Data
{
    [Serializable]
    public class KitchenItem:ICloneable
    {
        private int checkNumber;
        private int courseNumber;

        public Item ItemInfo;

        /// <summary>
        /// The course number stays 0 here, so set CourseNumber afterwards.
        /// </summary>
        public KitchenItem(int number,Item item)
        {
            // Starts as Guid.Empty, so every item not yet given an id equals every other. For
            // example, two fresh items collapse to one in a HashSet.
            this.KitchenItemId = Guid.Empty;
            this.ItemInfo = item;
            this.checkNumber=number;
        }
        public KitchenItem()
        {
            this.KitchenItemId = Guid.Empty;
        }

        public int CheckNumber
        {
            set { this.checkNumber = value; }
            get { return this.checkNumber; }
        }
        public int CourseNumber
        {
            set { this.courseNumber = value; }
            get { return this.courseNumber; }
        }
        public Guid KitchenItemId { get; set; }
        public bool IsPrepCategorySet { get; set; }
        public Guid PrepCategoryId { get; set; }

        public override int GetHashCode()
        {
            return this.KitchenItemId.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            KitchenItem ki = obj as KitchenItem;
            if (ki == null)
                return false;
            return this.KitchenItemId == ki.KitchenItemId;
        }
        public override string ToString()
        {
            return string.Format("CheckNumber: {0}, CourseNumber: {1}, ItemId: {2}, ItemNumber: {3}, Desc: {4}",
                this.CheckNumber, this.CourseNumber,this.ItemInfo.ItemId,this.ItemInfo.ItemNumber, this.ItemInfo.Description);
        }
        #region ICloneable Members

        /// <summary>
        /// The shallow copy keeps the same KitchenItemId, so a clone equals its source. ItemInfo is
        /// copied by value, but its ModifierIds array is shared.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();

        }

        #endregion
    }
}
