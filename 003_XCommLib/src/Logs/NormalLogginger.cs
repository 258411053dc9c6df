/*
 * Abstract base that reports log messages by raising its OnLogginEvent event. The protected
 * PostLoggingMessage overloads narrow down to one that raises the event with this instance, or a
 * given sender, as the sender. Overloads without a level choose Info when no exception is given
 * and Error otherwise. The static overloads do the same for an event handler the caller supplies,
 * and with no subscribers nothing happens.
 */
using System;
using X.CommLib.Threader;

namespace X.CommLib.Logs
{
    public abstract class NormalLogginger : IWorkLoggingInterface
    {



        /// <summary>
        /// 日志消息回调方法
        /// </summary>
        public delegate void LoggingMessaegCallBack(string message, Exception error = null);


        /// <summary>
        /// Has the signature of LoggingMessaegCallBack, so it can be passed where that callback is
        /// expected to forward messages into this instance's event.
        /// </summary>
        protected void ForwardLoggingMessaegCallBackEvent(string message, Exception error = null)
        {
            PostLoggingMessage(message, error);
        }





        /// <summary>
        /// 日志输出消息
        /// </summary>
        public event LoggingEventHandler OnLogginEvent;


        /// <summary>
        /// 日志输出消息
        /// </summary>
        public delegate void PostLoggingMessageFunc(object sender, LoggingEventArgs e);




        /// <summary>
        /// 日志输出消息
        /// </summary>
        public static void PostLoggingMessage(LoggingEventHandler eventHandler, object sender, LoggingType loggingType, string msg, Exception error = null)
        {
            PostLoggingMessage(eventHandler, sender, new LoggingEventArgs(loggingType, msg, error));
        }


        /// <summary>
        /// 日志输出消息
        /// </summary>
        public static void PostLoggingMessage(LoggingEventHandler eventHandler, object sender, string msg, Exception error = null)
        {
            // Level rule: a null error gives Info, and any error gives Error.
            PostLoggingMessage(eventHandler, sender, error == null ? LoggingType.Info : LoggingType.Error, msg, error);
        }

        /// <summary>
        /// 日志输出消息
        /// </summary>
        public static void PostLoggingMessage(LoggingEventHandler eventHandler, object sender, LoggingEventArgs e)
        {
            if (eventHandler == null)
            {
                return;
            }

            eventHandler(sender, e);
        }






        /// <summary>
        /// 日志输出消息
        /// </summary>
        protected void PostLoggingMessage(object sender, LoggingEventArgs e)
        {
            // Copying the event to a local first means a handler removed on another thread,
            // between the null check and the call, cannot leave a null to invoke.
            LoggingEventHandler eventHandler = OnLogginEvent;

            if (eventHandler == null)
            {
                return;
            }

            eventHandler(sender, e);
        }

        /// <summary>
        /// 日志输出消息
        /// </summary>
        protected void PostLoggingMessage(LoggingEventArgs e)
        {
            // Uses this instance as the event sender.
            PostLoggingMessage(this, e);
        }

        /// <summary>
        /// 日志输出消息
        /// </summary>
        protected void PostLoggingMessage(string message, Exception error = null)
        {
            PostLoggingMessage(error == null ? LoggingType.Info : LoggingType.Error, message, error);
        }

        /// <summary>
        /// 日志输出消息
        /// </summary>
        protected void PostLoggingMessage(LoggingType loggingType, string message, Exception error = null)
        {
            PostLoggingMessage(new LoggingEventArgs(loggingType, message, error));
        }
    }
}
