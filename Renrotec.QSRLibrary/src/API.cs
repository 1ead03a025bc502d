using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Renrotec.QSRLibrary
{
    /// <summary>
    /// Static P/Invoke surface over the native QSRPOSi.dll. Every extern returns one of the
    /// QSRPOSI_STATUS_* codes, with 0 meaning the call was sent. Entry points are bound by their
    /// decorated C++ names, so a parameter type change on either side breaks the binding. Overloads
    /// that differ only in string width resolve to different native symbols.
    /// </summary>
    public class API
    {
        /// <summary>
        /// The call was sent successfully
        /// </summary>
        public const int QSRPOSI_STATUS_SUCCESS = 0;
        /// <summary>
        /// There is something wrong with the TCP/IP network
        /// </summary>
        public const int QSRPOSI_STATUS_NETWORKFAILURE = 1;
        /// <summary>
        /// One of the arguments you supplied is invalid, out of range, or not supported
        /// </summary>
        public const int QSRPOSI_STATUS_INVALIDARGS = 2;
        /// <summary>
        /// The call timed out waiting for a response
        /// </summary>
        public const int QSRPOSI_STATUS_TIMEOUT = 3;
        /// <summary>
        /// The function called is not implemented with the servers you are using
        /// </summary>
        public const int QSRPOSI_STATUS_NOTIMPLEMENTED = 255;

        // ---------------- Constants ----------------

        /// <summary>
        /// Use this as a parameter to our methods if this is what you want to send
        /// </summary>
        public const int QSRPOSI_DEFAULT_KDS_PORT = 32768;
        /// <summary>
        /// Default timeout value. The unit is whatever the native calls that take a timeout expect,
        /// such as PingServer.
        /// </summary>
        public const int QSRPOSI_DEFAULT_TIMEOUT = 5;
        /// <summary>
        /// QSRPOSi supports 3 modifiers per item
        /// </summary>
        public const int MAX_MODIFIERS = 3;
        /// <summary>
        /// Maximum size of the course name, including null terminator
        /// </summary>
        public const int COURSE_NAME_LENGTH = 20;
        /// <summary>
        /// Maximum size of the server name, including null terminator
        /// </summary>
        public const int SERVER_NAME_LENGTH = 30;
        /// <summary>
        /// Maximum size of the customer name, including null terminator
        /// </summary>
        public const int CUSTOMER_NAME_LENGTH = 30;
        /// <summary>
        /// Maximum size of the item description, including null terminator
        /// </summary>
        public const int ITEM_DESCRIPTION_LENGTH = 20;
        /// <summary>
        /// Maximum size of the modifier description, including null terminator
        /// </summary>
        public const int MODIFIER_DESCRIPTION_LENGTH = 20;
        /// <summary>
        /// Maximum size of the item description, including null terminator
        /// </summary>
        public const int ITEM2_DESCRIPTION_LENGTH = 50;
        /// <summary>
        /// Maximum size of the modifier description, including null terminator
        /// </summary>
        public const int MODIFIER2_DESCRIPTION_LENGTH = 50;
        /// <summary>
        /// Maximum activity levels in one item
        /// </summary>
        public const int MAX_ACTIVITY_LEVELS = 16;
        /// <summary>
        /// Maximum length of activity level name
        /// </summary>
        public const int ACTIVITY_LEVEL_NAME_LENGTH = 40;
        /// <summary>
        /// Maximum length of host name
        /// </summary>
        public const int HOST_NAME_LENGTH = 64;


        // ---------- SERVER OPERATIONS ----------

        /// <summary>
        /// Create a check
        /// </summary>
        /// <param name="check"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?NewCheck@QSRPOSi@@YAJPAU_Check@1@@Z")]
        public static extern int NewCheck(ref Data.Check check);

        /// <summary>
        /// Cancel a check
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?CancelCheck@QSRPOSi@@YAJJ@Z")]
        public static extern int CancelCheck(Int32 checkNumber);

        /// <summary>
        /// Cancel a course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?CancelCourse@QSRPOSi@@YAJJJ@Z")]
        public static extern int CancelCourse(Int32 checkNumber, Int32 course);

        /// <summary>
        /// Cancel an item
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="itemNumber"></param>
        /// <param name="quantityToCancel"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?CancelItem@QSRPOSi@@YAJJJJJ@Z")]
        public static extern int CancelItem(Int32 checkNumber, Int32 course, Int32 itemNumber, Int32 quantityToCancel);

        /// <summary>
        /// Closes our interface with the KDS and VDP servers.
        /// </summary>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?CloseNetwork@QSRPOSi@@YAJXZ")]
        public static extern int CloseNetwork();

        /// <summary>
        /// Call this function at the first of your program.
        /// Set the IP address to null if you want to use the local IP address.
        /// </summary>
        /// <param name="localIPAddress"></param>
        /// <param name="localPort"></param>
        /// <param name="kdsPort">Normally 0x8000</param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?InitializeNetwork@QSRPOSi@@YAJPADGG@Z")]
        public static extern int InitializeNetwork(string localIPAddress, UInt16 localPort, UInt16 kdsPort);

        /// <summary>
        /// Merge all items by item ID and modifier IDs combination within the CHECK, with priority times set.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?MergeCheckItems@QSRPOSi@@YAJJ@Z")]
        public static extern int MergeCheckItems(Int32 checkNumber);

        /// <summary>
        /// Merge items by item IDs and modifier IDs combination within the COURSE.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?MergeCourseItems@QSRPOSi@@YAJJJ@Z")]
        public static extern int MergeCourseItems(Int32 checkNumber, Int32 course);

        /// <summary>
        /// Modify an item
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?ModifyItem@QSRPOSi@@YAJJJPAU_Item@1@@Z")]
        public static extern int ModifyItem(Int32 checkNumber, Int32 course, ref Data.Item item);

        /// <summary>
        /// Create a new course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?NewCourse@QSRPOSi@@YAJJPAU_Course@1@@Z")]
        public static extern int NewCourse(Int32 checkNumber, ref Data.Course course);

        /// <summary>
        /// Create a new course if one does not already exist
        /// </summary>
        /// <param name="check"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?NewCourse@QSRPOSi@@YAJPAU_Check@1@J@Z")]
        public static extern int NewCourse(ref Data.Check check, Int32 course);

        /// <summary>
        /// Create a new item
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?NewItem@QSRPOSi@@YAJJJPAU_Item@1@@Z")]
        public static extern int NewItem(Int32 checkNumber, Int32 course, ref Data.Item item);

        /// <summary>
        /// Change the destination of the check. 
        /// This destination will become the default destination for new items.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="destinationId"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCheckDestination@QSRPOSi@@YAJJJ@Z")]
        public static extern int SetCheckDestination(Int32 checkNumber, Int32 destinationId);

        /// <summary>
        /// Change the destination of a course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="destinationId"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCourseDestination@QSRPOSi@@YAJJJJ@Z")]
        public static extern int SetCourseDestination(Int32 checkNumber, Int32 course, Int32 destinationId);

        /// <summary>
        /// Set the name of a course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCourseName@QSRPOSi@@YAJJJPAG@Z")]
        public static extern int SetCourseName(Int32 checkNumber, Int32 course, ref Byte name);

        /// <summary>
        /// Set the name of a course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCourseName@QSRPOSi@@YAJJJPA_W@Z")]
        public static extern int SetCourseName(Int32 checkNumber, Int32 course, ref UInt16 name);

        /// <summary>
        /// Set the name of a customer
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCustomerName@QSRPOSi@@YAJJJPAG@Z")]
        public static extern int SetCustomerName(Int32 checkNumber, Int32 course, ref Byte name);

        /// <summary>
        /// Set the name of a customer
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetCustomerName@QSRPOSi@@YAJJJPA_W@Z")]
        public static extern int SetCustomerName(Int32 checkNumber, Int32 course, ref UInt16 name);

        /// <summary>
        /// Set the tent number of a course
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="tentNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTentNumber@QSRPOSi@@YAJJJJ@Z")]
        public static extern int SetTentNumber(Int32 checkNumber, Int32 course, Int32 tentNumber);

        /// <summary>
        /// Set the destination of an item
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="itemNumber"></param>
        /// <param name="destinationId"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetItemDestination@QSRPOSi@@YAJJJJJ@Z")]
        public static extern int SetItemDestination(Int32 checkNumber, Int32 course, Int32 itemNumber, Int32 destinationId);

        /// <summary>
        /// Sets the target seat number for an item.
        /// This seat number is relative to the seats defined when the table was opened.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="itemNumber"></param>
        /// <param name="seat"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetItemSeatNumber@QSRPOSi@@YAJJJJJ@Z")]
        public static extern int SetItemSeatNumber(Int32 checkNumber, Int32 course, Int32 itemNumber, Int32 seat);

        /// <summary>
        /// Mark a check as paid
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableCheckPaid@QSRPOSi@@YAJJJ@Z")]
        public static extern int SetTableCheckPaid(Int32 tableNumber, Int32 checkNumber);

        /// <summary>
        /// Set the table as having the check printed.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableCheckPrinted@QSRPOSi@@YAJJJ@Z")]
        public static extern int SetTableCheckPrinted(Int32 tableNumber, Int32 checkNumber);

        /// <summary>
        /// Clear the customer named saved on the table.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableCleared@QSRPOSi@@YAJJ@Z")]
        public static extern int SetTableCleared(Int32 tableNumber);

        /// <summary>
        /// Mark a course as completed.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableCourseCompleted@QSRPOSi@@YAJJJJ@Z")]
        public static extern int SetTableCourseCompleted(Int32 tableNumber, Int32 checkNumber, Int32 course);

        /// <summary>
        /// Mark the table as dirtied.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableDirtied@QSRPOSi@@YAJJ@Z")]
        public static extern int SetTableDirtied(Int32 tableNumber);

        /// <summary>
        /// Tell Connect Host that the check is open and items ordered
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableItemsOrdered@QSRPOSi@@YAJJJ@Z")]
        public static extern int SetTableItemsOrdered(Int32 tableNumber, Int32 checkNumber);

        /// <summary>
        /// Set the table name.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableName@QSRPOSi@@YAJJJPAG@Z")]
        public static extern int SetTableName(Int32 checkNumber, Int32 course, ref Byte name);

        /// <summary>
        /// Set the table name.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableName@QSRPOSi@@YAJJJPA_W@Z")]
        public static extern int SetTableName(Int32 checkNumber, Int32 course, ref UInt16 name);

        /// <summary>
        /// Notify that a table has been opened.
        /// </summary>
        /// <param name="tableNumber"></param>
        /// <param name="guestCount"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetTableOpened@QSRPOSi@@YAJJJ@Z")]
        public static extern int SetTableOpened(Int32 tableNumber, Int32 guestCount);

        /// <summary>
        /// Totals a check. Tax and tender attributes are modified.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?StoreCheck@QSRPOSi@@YAJJMM@Z")]
        public static extern int StoreCheck(Int32 checkNumber, Single subTotal, Single tax);

        /// <summary>
        /// Totals a course. Tax and tender attributes are modified.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?StoreCourse@QSRPOSi@@YAJJJMM@Z")]
        public static extern int StoreCourse(Int32 checkNumber, Int32 course, Single subTotal, Single tax);

        /// <summary>
        /// Tenders out a check.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <param name="total"></param>
        /// <param name="tender"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?TenderCheck@QSRPOSi@@YAJJMMMMM@Z")]
        public static extern int TenderCheck(Int32 checkNumber, Single subTotal, Single tax, Single total, Single tender, Single change);
        /// <summary>
        /// Tenders out a course.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <param name="total"></param>
        /// <param name="tender"></param>
        /// <param name="change"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?TenderCourse@QSRPOSi@@YAJJJMMMMM@Z")]
        public static extern int TenderCourse(Int32 checkNumber, Int32 course, Single subTotal, Single tax, Single total, Single tender, Single change);

        /// <summary>
        /// Totals a check.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?TotalCheck@QSRPOSi@@YAJJMMM@Z")]
        public static extern int TotalCheck(Int32 checkNumber, Single subTotal, Single tax, Single total);

        /// <summary>
        /// Totals a course.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="subTotal"></param>
        /// <param name="tax"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?TotalCourse@QSRPOSi@@YAJJJMMM@Z")]
        public static extern int TotalCourse(Int32 checkNumber, Int32 course, Single subTotal, Single tax, Single total);

        /// <summary>
        /// Set Item New Time
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="itemNumber"></param>
        /// <param name="newTime"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetItemNewTime@QSRPOSi@@YAJJJJJ@Z")]
        public static extern int SetItemNewTime(Int32 checkNumber, Int32 course, Int32 itemNumber, Int32 newTime);

        /// <summary>
        /// Set Item New Time Percent
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <param name="itemNumber"></param>
        /// <param name="newTimePercent"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?SetItemNewTimePercent@QSRPOSi@@YAJJJJJ@Z")]
        public static extern int SetItemNewTimePercent(Int32 checkNumber, Int32 course, Int32 itemNumber, Int32 newTimePercent);

        /// <summary>
        /// Notify KDS Servers that a check has been removed.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?RemoveCheck@QSRPOSi@@YAJJ@Z")]
        public static extern int RemoveCheck(Int32 checkNumber);

        /// <summary>
        /// Notify KDS Servers that a course has been removed.
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?RemoveCourse@QSRPOSi@@YAJJJ@Z")]
        public static extern int RemoveCourse(Int32 checkNumber, Int32 course);

        /// <summary>
        /// Send one ping message out and waits for a response.
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?PingServer@QSRPOSi@@YAJJ@Z")]
        public static extern int PingServer(Int32 timeout);

        /// <summary>
        /// Request check bump
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?BumpCheck@QSRPOSi@@YAJJ@Z")]
        public static extern int BumpCheck(Int32 checkNumber);

        /// <summary>
        /// Request course bump
        /// </summary>
        /// <param name="checkNumber"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        [DllImport("QSRPOSi.dll", EntryPoint = "?BumpCourse@QSRPOSi@@YAJJJ@Z")]
        public static extern int BumpCourse(Int32 checkNumber, Int32 course);

        // ---------- HELPERS ----------

        public static int SetCourseName(Int32 checkNumber, Int32 course, String name)
        {
            // The name goes out as UTF-16 with an explicit terminator, because the native side
            // takes a pointer and reads up to the null. Passing ref toBytes[0] hands over the
            // array's first element, so the whole buffer is reachable. The array stays pinned only
            // for the call. For example, "Bar" becomes 8 bytes: 3 chars plus the null, 2 bytes
            // each. A null name still works, because concatenating null with "\0" gives just the
            // terminator. No length check is made against COURSE_NAME_LENGTH here.
            byte[] toBytes = Encoding.Unicode.GetBytes(name + "\0");
            return SetCourseName(checkNumber, course, ref toBytes[0]);
        }

        /// <summary>
        /// Same encoding as SetCourseName: UTF-16 plus a null terminator, passed through the byte
        /// overload. Longer names are not truncated before the call.
        /// </summary>
        public static int SetCustomerName(Int32 checkNumber, Int32 course, String name)
        {
            byte[] toBytes = Encoding.Unicode.GetBytes(name + "\0");
            return SetCustomerName(checkNumber, course, ref toBytes[0]);
        }
        /// <summary>
        /// Same encoding as SetCourseName. The parameters are checkNumber and course, matching the
        /// native overloads, and not a table number.
        /// </summary>
        public static int SetTableName(Int32 checkNumber, Int32 course, String name)
        {
            byte[] toBytes = Encoding.Unicode.GetBytes(name + "\0");
            return SetTableName(checkNumber, course, ref toBytes[0]);
        }
    }
}
