using System;

namespace Renrotec.QSRLibrary.Data
{
    /// <summary>
    /// The values are sent to the native side as Item.Type, so they must not be renumbered.
    /// </summary>
    public enum ItemTypes
    {
        FoodItem = 1,
        ComboItem = 2,
        PieceDetail = 3,
        MixedItem = 4,
        SideItem = 5,
        Condiment = 6,
        PizzaSection = 7
    }

    /// <summary>
    /// Numeric values may be stored or sent as integers. Append new members instead of renumbering
    /// existing ones.
    /// </summary>
    public enum CommandType
    {
        Unknown = 0, //Unknown command
        CreateCheck = 1, //Check is open
        NewItem = 2, //Items ordered
        NewCourse = 3, //course created
        CloseCheck = 4, //check closed
        CloseCourse = 5, //course closed
        TableOpened = 6, //Table is opened
        TableCheckPaid = 7, //Table Check is paid
        TableDirtied = 8, //Table status dirty
        TableCleared = 9, //Table is cleared
        TotalCheck = 10, //Total Amount for check
        SetTableName = 11, //Set table name
        CancelItem = 12 //cancel item
    }

    [Serializable]
    public struct TableOpenParam
    {
        public int TableNumber;
        public int GuestCount;
    }

    /// <summary>
    /// Unlike TableOpenParam, this struct and TableDirtyParam lack [Serializable]. Binary
    /// serialization of either one will throw.
    /// </summary>
    public struct TableCheckPaidParam
    {
        public int TableNumber;
        public int CheckNumber;
    }

    public struct TableDirtyParam
    {
        public int TableNumber;
    }

    [Serializable]
    public struct TableClearParam
    {
        public int TableNumber;
    }

    [Serializable]
    public struct TableSeatParam
    {
        public int TableNumber;
        public int GuestCount;
    }

    /// <summary>
    /// Fields mirror the API.SetTableName parameters: check and course, plus the text.
    /// </summary>
    public struct SetTableNameParam
    {
        public int CheckNumber;
        public int CourseNumber;
        public string TableName;
    }
}
