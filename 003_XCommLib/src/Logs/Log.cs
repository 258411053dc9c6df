using System;
using X.CommLib.Threader;

namespace X.CommLib.Logs
{
    /// <summary>
    /// 从日志文件中解析出来的一条日志
    /// </summary>
    public class Log
    {
        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 写入日志的线程编号
        /// </summary>
        public int Thread { get; set; }

        /// <summary>
        /// 日志记录器名称
        /// </summary>
        public string Writer { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public LoggingType Type { get; set; }

        /// <summary>
        /// 日志消息，包括附加的多行内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 将日志行之后的多行内容（如错误堆栈）附加到消息中
        /// </summary>
        public void AttachMessage(string message)
        {
            Message = $"{Message}{Environment.NewLine}{message.TrimEnd('\r', '\n')}";
        }

        /// <summary>
        /// 将 log4net 的日志级别（DEBUG、INFO、WARN、ERROR、FATAL）转为日志类型，无法识别的级别为 <see cref="LoggingType.Log"/>
        /// </summary>
        public static LoggingType ParseLogType(string level)
        {
            LoggingType type;
            if (Enum.TryParse(level, true, out type) && Enum.IsDefined(typeof(LoggingType), type))
            {
                return type;
            }
            return LoggingType.Log;
        }
    }
}
