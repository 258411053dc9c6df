using System;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using X.CommLib.Logs;
using X.CommLib.Threader;
using Xunit;

namespace Tests.XCommLib.Logs
{
    public class LogHelperTests
    {
        [Fact]
        public void EntriesWrittenThroughTheDefaultConfigurationAreReadBackByLogParser()
        {
            using (var dir = new TempDir())
            {
                LogHelper.ConfigureDefaultLog4Net(dir.Path, "rank");
                var log = LogManager.GetLogger(typeof(LogHelperTests));
                // A separate named thread lets the logged thread id be matched to this writer.
                var writer = new Thread(() => LogHelper.WriteLog(log,
                    new LoggingEventArgs(LoggingType.Warn, "第一条", null),
                    new LoggingEventArgs("出错了", new InvalidOperationException("boom")))) { Name = "写日志的线程" };
                try
                {
                    writer.Start();
                    writer.Join();
                }
                finally
                {
                    // Resetting closes the file appender. It runs in finally so the temp folder
                    // can be deleted even if writing fails.
                    LogManager.ResetConfiguration();
                }

                var file = Directory.GetFiles(dir.Path, "*.log").Single();
                // The log date is taken from the file and must be today.
                Assert.Equal(DateTime.Today, LogHelper.ParseLogDateTime(file));

                // Other tests may log meanwhile; only this test's writer counts.
                var logs = LogParser.ReadAllLogs(file).Where(entry => entry.Writer == "LogHelperTests").ToArray();
                Assert.Equal(2, logs.Length);
                Assert.Equal(LoggingType.Warn, logs[0].Type);
                Assert.Equal("第一条", logs[0].Message);
                Assert.Equal(LoggingType.Error, logs[1].Type);
                Assert.StartsWith("出错了", logs[1].Message);
                // The exception text is appended to the message.
                Assert.Contains("InvalidOperationException: boom", logs[1].Message);
                Assert.Equal(writer.ManagedThreadId, logs[1].Thread);
                Assert.True((DateTime.Now - logs[1].Date).TotalMinutes < 1);
            }
        }

        [Fact]
        public void ErrorBlockStartsOnItsOwnLine()
        {
            var lines = LogHelper.GetLogFormatString(this, "message", new InvalidOperationException("boom"))
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // The message line ends with the writer type name, the thread id in brackets and the
            // message.
            Assert.EndsWith("\tLogHelperTests\t[" + Environment.CurrentManagedThreadId + "]: message", lines[0]);
            // The exception block follows on its own line after 32 '=' characters.
            Assert.Equal(new string('=', 32), lines[1]);
            // Exception lines start with "  > " and the full type name.
            Assert.Equal("  > System.InvalidOperationException: boom", lines[2]);
        }
    }
}
