using System.IO;
using System.Threading;
using log4net.Core;
using log4net.Layout.Pattern;

namespace X.CommLib.Logs
{
    /// <summary>
    /// <para>log4net.xml 的 %threadid：写日志的线程的数字编号</para>
    /// <para>%thread writes a thread's name when it has one (every pool thread has one under Mono),
    /// and LogParser reads back only a numeric thread id.</para>
    /// </summary>
    internal sealed class ThreadIdPatternConverter : PatternLayoutConverter
    {
        protected override void Convert(TextWriter writer, LoggingEvent loggingEvent)
        {
            writer.Write(Thread.CurrentThread.ManagedThreadId);
        }
    }
}
