/*
 * Defines the numeric codes and fixed memory layouts used to exchange license data with unmanaged
 * code, where the enums pick info lists, feature kinds, login modes and session fields, and the
 * structs mirror native records.
 */
namespace X.CommLib.SoldaLia.BitAnswers
{
    public enum InfoType
    {
        BIT_LIST_SRV_ADDR = 0,
        BIT_LIST_LOCAL_SN_INFO = 1,
        BIT_LIST_LOCAL_SN_FEATURE_INFO = 2,
        BIT_LIST_LOCAL_SN_LIC_INFO = 3,
        BIT_LIST_UPDATE_ERROR = 4
    }
    public enum FeatureType
    {
        BIT_FEATURE_CONVERT = 3,
        /// <summary>
        /// Unassigned members count up from the previous value, so BIT_FEATURE_READ_ONLY is 4 and
        /// BIT_FEATURE_READ_WRITE is 5.
        /// </summary>
        BIT_FEATURE_READ_ONLY,
        BIT_FEATURE_READ_WRITE,
        BIT_FEATURE_CRYPTION = 9,
        /// <summary>
        /// BIT_FEATURE_USER is 10 and BIT_FEATURE_UNIFIED is 11, following BIT_FEATURE_CRYPTION =
        /// 9.
        /// </summary>
        BIT_FEATURE_USER,
        BIT_FEATURE_UNIFIED
    }
    public enum LoginMode
    {
        Local = 1,
        Remote,
        Auto,
        AutoCache = 7,
        /// <summary>
        /// Usb takes 8, one past AutoCache.
        /// </summary>
        Usb
    }
    public enum SessionType
    {
        XML_TYPE_SN_INFO = 3,
        XML_TYPE_FEATURE_INFO,
        BIT_ADDRESS = 257,
        BIT_SYS_TIME = 513,
        BIT_CONTROL_TYPE = 770,
        /// <summary>
        /// Members continue from 770, so BIT_VOL_NUM is 771 and BIT_NEXT_CONNECT_DATE is 782.
        /// </summary>
        BIT_VOL_NUM,
        BIT_START_DATE,
        BIT_END_DATE,
        BIT_EXPIRATION_DAYS,
        BIT_USAGE_NUM,
        BIT_CONSUMED_USAGE_NUM,
        BIT_CONCURRENT_NUM,
        BIT_ACTIVATE_DATE,
        BIT_USER_LIMIT,
        BIT_LAST_REMOTE_ACCESS_DATE,
        BIT_MAX_OFFLINE_MINUTES,
        BIT_NEXT_CONNECT_DATE,
        BIT_SERVER_HB_STATUS = 4099,
    }
    public enum BindingType
    {
        Existing,
        Local,
        UsbStorage
    }
    public enum BitAnswerExceptionCode
    {
        BIT_SUCCESS = 0,
        BIT_ERR_BUFFER_SMALL = 0x104
    }
    /// <summary>
    /// Field order sets the sequential layout: six single bytes, then a two-byte year.
    /// </summary>
    public struct BitDateTime
    {
        public byte second;
        public byte minute;
        public byte hour;
        public byte dayOfMonth;
        public byte month;
        public byte unused;
        public ushort year;
    }
    public struct FeatureInfo
    {
        public uint featureId;
        public FeatureType type;
        public uint expirationDays;
        public uint users;
        public BitDateTime endDateTime;
        /// <summary>
        /// The name is marshaled inline as a fixed 128-byte block, not as a pointer.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] featureName;
    }
}
