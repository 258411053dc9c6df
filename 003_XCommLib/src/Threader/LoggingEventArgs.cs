/*
 * Carries one log entry's level, message, optional exception, sender and creation time between the
 * threading and logging helpers. Every constructor chains to the three-argument one, where the
 * time is stamped. ToString renders a multi-line summary using localized resource strings.
 */
using System;
using System.Text;
using X.CommLib.Miscellaneous;
using X.CommLib.Properties;

namespace X.CommLib.Threader
{
    /// <summary>-----------------------------------------------------------------
    /// <para>日志事件数据</para>
    /// </summary>
    public class LoggingEventArgs : EventArgs
    {
        /// <summary>
        /// 创建一个空的日志数据
        /// </summary>
        public LoggingEventArgs() : this(string.Empty)
        {
        }

        /// <summary>
        /// 创建一个信息类型的日志数据
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error"></param>
        public LoggingEventArgs(string message, Exception error = null) : this(
            error == null ? LoggingType.Info : LoggingType.Error, message, error)
        {
        }

        /// <summary>
        /// 创建一个指定类型的日志数据
        /// </summary>
        public LoggingEventArgs(LoggingType loggingType, string message, Exception error)
        {
            // The parameterless constructor gives an empty Info message, and the message
            // constructor picks Error when an exception is given.
            Type = loggingType;
            Message = message;
            Error = error;
            // This is local time at construction, not at logging; no constructor sets Sender, so
            // it stays null until assigned.
            DateTime = DateTime.Now;
        }


        /// <summary>
        /// 获取或设置日志事件数据发送的时间
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 获取或设置错误消息
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// 获取或设置日志消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 获取或设置日志事件数据发送者
        /// </summary>
        public object Sender { get; set; }

        /// <summary>
        /// 获取或设置日志数据类型
        /// </summary>
        public LoggingType Type { get; set; }

        public override string ToString()
        {
            // The level's description text comes from ObjectDetailOutput applied to the level
            // value.
            ObjectDetailOutput output = new ObjectDetailOutput(Type);
            string typeDesc = output.GetDescription();

            Exception exception = Error;

            StringBuilder builder = new StringBuilder();
            // Order of lines: message, sender, level description, time with milliseconds, then the
            // exception text only when one is present.
            builder.AppendLine(Message);
            builder.AppendLine(string.Format(Resources.LoggingEventArgs_ToString_LogSender, Sender));
            builder.AppendLine(string.Format(Resources.LoggingEventArgs_ToString_LogType, typeDesc));
            builder.AppendLine(string.Format(Resources.LoggingEventArgs_ToString_LogDate,
                DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")));

            if (exception != null)
            {
                builder.AppendLine(Resources.LoggingEventArgs_ToString_LogDetail);
                builder.AppendLine(exception.ToString());
            }

            return builder.ToString();
        }
    }
}
