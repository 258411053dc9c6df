/*
 * Provides one shared logger instance, created by the static constructor behind a private
 * constructor. AddLog hands each event first to the inherited PostLoggingMessage and then to
 * LogHelper.WriteLog. The string overload wraps the message and optional exception into
 * LoggingEventArgs.
 */
using System;
using X.CommLib.Logs;
using X.CommLib.Threader;

namespace RankTracker.Ui.Log
{
    public class LogCenter : NormalLogginger
    {
        static LogCenter()
        {
            Default = new LogCenter();
        }
        private LogCenter()
        {
        }
        
        public static LogCenter Default { get; private set; }

        public void AddLog(object sender, LoggingEventArgs e)
        {
            //全局推送
            PostLoggingMessage(sender, e);
            //保存日志到文件
            LogHelper.WriteLog(sender, e);
        }

        public void AddLog(object sender, string message, Exception exception = null)
        {
            AddLog(sender, new LoggingEventArgs(message, exception));
        }
    }
}
