namespace Renrotec.QSRLibrary.Data
{
    /// <summary>
    /// Mirror of the status codes and size limits in API. The two copies must be kept in step by
    /// hand.
    /// </summary>
    public class ApiConstants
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
        /// Duplicate of API.QSRPOSI_DEFAULT_TIMEOUT.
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
    }
}
