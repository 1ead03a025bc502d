/*
 * Lays out one order item, passed by reference to the native NewItem and ModifyItem calls.
 * LayoutKind.Sequential marshals fields in declaration order, so the order and types of fields
 * must match the native structure. The three modifier descriptions are private fixed-length fields
 * reached only through the index-based get and set pair.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Renrotec.QSRLibrary.Data
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 8)]
    [Serializable()]
    public struct Item
    {
        public ItemTypes Type;
        public Int32 ItemNumber;
        public Int32 ParentItemNumber;
        public Int32 ItemId;
        public Int32 Department;
        public Int32 Category;
        public Int32 IdealCookTime;
        public Int32 PriorityValue;
        public Int32 PriorityTime;
        public Int32 PriorityPercent;
        public Int32 RushTime;
        public Int32 RushPercent;
        public Int32 Seat;
        public Int32 Quantity;
        public float UnitPrice;
        /// <summary>
        /// Marshaled inline as MAX_MODIFIERS (3) ints, one per modifier description slot below.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = API.MAX_MODIFIERS)]
        public Int32[] ModifierIds;
        public Int32 VDPRoutingMask;
        public Int32 VideoRoutingMask;
        public Byte Appetizer;
        public Byte FreeItem;
        public Byte AlwaysFollowParent;
        public Byte CutItem;
        public Byte AddItem;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string Description;
        /// <summary>
        /// Index 0 to 2 in GetModifierDescription and SetModifierDescription maps to these three
        /// fields in order.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        string modifierDescription0;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        string modifierDescription1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        string modifierDescription2;

        /// <summary>
        /// Any index outside 0 to 2 returns null instead of throwing; for example, index 3 gives
        /// null.
        /// </summary>
        public string GetModifierDescription(int index)
        {
            switch (index)
            {
                case 0:
                    return modifierDescription0;
                case 1:
                    return modifierDescription1;
                case 2:
                    return modifierDescription2;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Out-of-range indexes are ignored silently. Item is a struct, so calling this on a copy,
        /// such as a KitchenItem.ItemInfo read into a local, leaves the original unchanged.
        /// </summary>
        public void SetModifierDescription(int index, string description)
        {
            switch (index)
            {
                case 0:
                    modifierDescription0 = description;
                    break;
                case 1:
                    modifierDescription1 = description;
                    break;
                case 2:
                    modifierDescription2 = description;
                    break;
                default:break;
            }
        }
    }
}
