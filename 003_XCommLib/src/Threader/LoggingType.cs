using System.ComponentModel;

namespace X.CommLib.Threader
{
    /// <summary>
    /// 日志数据类型
    /// </summary>
    public enum LoggingType
    {
        /// <summary>
        /// Description holds each level's display name; declaration order fixes the values, Debug =
        /// 0 through Log = 6.
        /// </summary>
        [Description("调试")]
        Debug,
        [Description("信息")]
        Info,
        [Description("警告")]
        Warn,
        [Description("错误")]
        Error,
        [Description("致命错误")]
        Fatal,
        [Description("显示")]
        Display,
        [Description("记录")]
        Log
    }

    /// <summary>
    /// 日志事件处理方法
    /// </summary>
    public delegate void LoggingEventHandler(object sender, LoggingEventArgs e);
}
