/*
 * Configures log4net from an embedded template, an external file or an embedded resource. It also
 * offers static helpers that write through log4net, format lines for the console, prune dated log
 * files and hook unhandled exceptions. StartLogSystem ties these together in a fixed order: it
 * configures from the template first, then gets a logger, then subscribes the process-wide
 * exception events, so startup entries reach the configured appenders. All WriteLog overloads
 * funnel into the overload taking an ILog and an array, which maps each entry's level onto the
 * matching ILog method. Exception hooks go through one private formatter that builds the message
 * text and passes it to a caller-supplied handler, or by default to RecodeUnknowError.
 */
using System;
using System.IO;
using X.CommLib.Miscellaneous;
using X.CommLib.Properties;
using X.CommLib.AssemblyLoaders;
using X.CommLib.Office;
using System.Reflection;
using log4net.Config;
using log4net;
using X.CommLib.Threader;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using log4net.Appender;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace X.CommLib.Logs
{


    /// <summary>-----------------------------------------------------------------
    /// <para>日志帮助类</para>
    /// <para>通过 Log4Net 日志工具，来协助程序输出相关的日志内容</para>
    /// </summary>
    public partial class LogHelper
    {

        /// <summary>-----------------------------------------------------------------
        /// <para>从默认的Log4Net配置XML内容，开始配置log4net日志系统</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="logDirctory">默认的日志输出的目录</param>
        /// <param name="logFile">默认的日志输出的名称</param>
        ///
        /// <returns>返回配置的日志记录器集合。</returns>
        /// <since>2.0.0</since>
        public static ICollection ConfigureDefaultLog4Net(string logDirctory = "logs", string logFile = "logFile")
        {

            // The combined path replaces the %logPath% placeholder in the template; with the
            // defaults, Path.Combine gives logs\logFile on Windows.
            string logPath = Path.Combine(logDirctory, logFile);

            const string log4netFile = "log4net.xml";
            Type logUsedType = typeof(LogHelper);

            // The template is looked up through LogHelper's type, not the caller's, so the lookup
            // does not depend on which assembly calls this method.
            string config = AssemblyResource.LoadString(logUsedType, log4netFile);
            // Plain text replacement of every occurrence of the placeholder, done before log4net
            // parses the XML.
            config = config.Replace("%logPath%", logPath);

            // log4net reads the configuration from this in-memory stream, and the using block
            // disposes the stream only after Configure has returned.
            using (Stream stream = config.GenerateStreamFromString())
            {
                return XmlConfigurator.Configure(stream);
            }

        }

        /// <summary>-----------------------------------------------------------------
        /// <para>通过 Log4Net 配置文件来配置 Log4Net 脚本和格式</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="config">Log4Net 配置文件</param>
        ///
        /// <returns>返回指定的配置的文件的日志记录器。</returns>
        public static ICollection ConfigureLog4Net(string config)
        {
            // A relative path is resolved against the process's current directory, as FileInfo
            // does.
            return XmlConfigurator.Configure(new FileInfo(config));
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>通过 Log4Net 配置文件来配置 Log4Net 脚本和格式</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        ///
        /// <exception cref="FileNotFoundException">
        ///	当<paramref name="fileName"/>所指定的文件不存在时，则直接抛出异常。
        /// </exception>
        ///
        /// <param name="type">资源所在的类的本体</param>
        /// <param name="fileName">文件名</param>
        ///
        /// <returns>返回指定的配置的文件的日志记录器。</returns>
        public static ICollection ConfigureLog4Net(Type type, string fileName)
        {
            // The loader returns null when no resource matches, and that null is turned into
            // FileNotFoundException naming the type and file; a using over a null stream is
            // allowed and disposes nothing.
            using (Stream stream = AssemblyResource.LoadAssemblyStream(type, fileName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException(
                        string.Format(Resources.LogHelper_ConfigureLog4Net__NotFoundResourceFile, type, fileName));
                }
                return XmlConfigurator.Configure(stream);
            }

        }




        /// <summary>-----------------------------------------------------------------
        /// <para>执行日志输出文件数量的限制，当日志文件多余时，则删除比较旧的日志文件</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="directory">日志文件所在的目录</param>
        /// <param name="keepFileNumber">日志保留的数量，如果文件总数超出这个数量，则会自动执行0-9（最早到最近）的文件删除操作。</param>
        public static int DeleteLogFiles(string directory, int keepFileNumber = 15)
        {
            // A null, blank or missing directory means there is nothing to prune, reported as zero
            // deletions.
            if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
            {
                return 0;
            }
            // Only files matching *.log directly in the directory are considered; subfolders are
            // not searched.
            string[] logFiles = Directory.GetFiles(directory, "*.log");
            // Files are keyed by the date parsed from their names, and names without a trailing
            // date are skipped and never deleted. When two files give the same date, the one
            // enumerated later replaces the earlier in the map, so only that one can be deleted.
            Dictionary<DateTime, string> dict = new Dictionary<DateTime, string>();
            foreach (string item in logFiles)
            {
                DateTime? time = ParseLogDateTime(item);
                if (time.HasValue)
                {
                    dict[time.Value] = item;
                }
            }

            var array = dict.ToArray();
            // Ascending order puts the oldest dates first.
            Array.Sort(array, (item1, item2) => DateTime.Compare(item1.Key, item2.Key));

            // Example: 20 dated files with keepFileNumber 15 pass this check; the array is cut to
            // its first 5 entries, the oldest, and those 5 files are deleted and 5 is returned.
            // With 15 or fewer dated files nothing is removed.
            if (array.Length <= keepFileNumber)
            {
                return 0;
            }

            Array.Resize(ref array, array.Length - keepFileNumber);
            logFiles = Array.ConvertAll(array, item => item.Value);
            // A delete that throws stops the loop, so later files in the array stay in place and
            // no count is returned.
            Array.ForEach(logFiles, File.Delete);

            return logFiles.Length;
        }




        /// <summary>-----------------------------------------------------------------
        /// <para>自动生成一段日志。</para>
        /// <para>一般情况下，程序不会使用到这个方法。日志的格式在 Log4NET 配置文件里已经设置从</para>
        /// <para>用户外部直接调用。但是当用户需要从上层直接输出日志时，就需要使用这个方法先将 Log4NET</para>
        /// <para>配置的格式应用到日志内容中，才可以正常输出日志。</para>
        /// <para>通常我们可以使用这个方法在控制台来输出日志内容，或者使用文本也将日志内容保存起来。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="sender">日志的来源。</param>
        /// <param name="message">附加的日志消息内容</param>
        /// <param name="exception">需要记录的错误日志</param>
        /// <returns>返回格式化之后的日志内容。</returns>
        public static string GetLogFormatString(object sender, string message, Exception exception)
        {
            // This is the sender's short type name, or null when the sender is null; a null name
            // interpolates as empty text.
            string writerName = GetWriterName(sender);
            int threadID = Thread.CurrentThread.ManagedThreadId;

            // Local clock time with milliseconds and no date part, then the writer name, the
            // managed thread id in brackets, and the message, with tabs between the first three.
            string logMsg = $"{DateTime.Now:HH:mm:ss.fff}\t{writerName}\t[{threadID}]: {message}";

            // Interpolating a null exception gives an empty string, so the block below runs only
            // when an exception is passed; the exception's ToString text includes its type,
            // message and stack.
            string err = $"{exception}";
            if (err.Length > 0)
            {
                StringBuilder builder = new StringBuilder(logMsg);
                builder.AppendLine();
                // With an exception, the layout is the header line, then a line of 32 equals
                // signs, then each line of the exception text indented with "  > " and ending in a
                // newline.
                builder.AppendLine(new string('=', 32));
                string[] lines = err.SplitLines().ToArray();
                Array.ForEach(lines, line => builder.AppendLine($"  > {line}"));
                logMsg = builder.ToString();
            }

            return logMsg;
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>获取 Log4Net 日志记录器中 "RollingFileAppender" 类型的配置文件</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        public static string GetRollingFileAppenderFilePath()
        {
            // Walks the appenders of the default repository and returns the File of the first
            // RollingFileAppender with a non-empty path. Other appender types fail the "as" cast
            // and are skipped, and null means none was found.
            var array = LogManager.GetRepository().GetAppenders();
            foreach (var item in array)
            {
                var logger = item as RollingFileAppender;
                if (!string.IsNullOrEmpty(logger?.File))
                {
                    return logger.File;
                }
            }
            return null;
        }


        /// <summary>-----------------------------------------------------------------
        /// <para>直接输出日志内容，在 Log4Net 中提取日志格式，拼接，并直接输出到控制台中。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="sender">日志的发送者</param>
        /// <param name="message">消息文字</param>
        /// <param name="exception">需要输出的日志错误</param>
        public static void OutputLog(object sender, string message, Exception exception = null)
        {
            // Writes to standard output only; nothing goes through log4net.
            Console.WriteLine(GetLogFormatString(sender, message, exception));
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>直接输出日志内容，在 Log4Net 中提取日志格式，拼接，并直接输出到控制台中。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="sender">日志的发送者</param>
        /// <param name="e">日志的参数</param>
        public static void OutputLog(object sender, LoggingEventArgs e)
        {
            // A null event argument is allowed: message and error both become null, and only the
            // header line is printed.
            Console.WriteLine(GetLogFormatString(sender, e?.Message, e?.Error));
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>解析日志文件名中的日期时间信息</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        public static DateTime? ParseLogDateTime(string logPath)
        {
            // Works on the name without its extension, so for a name like app.<date>.log the date
            // must end the remaining text.
            string fileName = Path.GetFileNameWithoutExtension(logPath);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }
            // The name must end in four digits, a dash, one or two digits, a dash, and one or two
            // digits; a name like "app", or one with text after the date, returns null.
            Match match = Regex.Match(fileName, @"\d{4}-\d{1,2}-\d{1,2}$");
            if (!match.Success)
            {
                return null;
            }

            // DateTime.TryParse uses the current culture, so an out-of-range month or day, or a
            // form the culture can't read, gives null instead of throwing.
            if (!DateTime.TryParse(match.Value, out DateTime date))
            {
                return null;
            }

            return date;
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>订阅系统未捕获的错误</para>
        /// <para>按照默认情况，将所有未捕获的错误发送至日志系统中。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="log">默认的日志记录</param>
        public static void ProcessUnknowError(ILog log = null)
        {
            // Each call adds another pair of event subscriptions, so calling it twice logs every
            // unhandled exception twice. A null log makes RecodeUnknowError choose a logger from
            // the sender's type when the error occurs.
            ProcessUnknowError(
                (title, sender, msg, error) => { RecodeUnknowError(title, sender, msg, error, log); }
                );
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>订阅系统未捕获的错误</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="func">指定用户处理未捕获错误的方法</param>
        public static void ProcessUnknowError(ProcessUnknowErrorFuncHandler func)
        {
            // Application.ThreadException carries exceptions from Windows Forms message loops;
            // both handlers pass their title resource, the sender and the error to the private
            // formatter.
            Application.ThreadException += (sender, e) =>
            {
                ProcessUnknowError(Resources.LogHelper_ProcessUnknowError_UnhandledExceptionOccursInThread,
                    sender, e.Exception, func);
            };
            // AppDomain.UnhandledException exposes the error as an object that need not be an
            // Exception; the formatter handles both cases.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                ProcessUnknowError(Resources.LogHelper_ProcessUnknowError_UnhandledExceptionOccursInAppDomain,
                    sender, e.ExceptionObject, func);
            };
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>记录到应用程序基本信息</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="log">默认的日志记录器</param>
        public static void RecodeAppInfo(ILog log)
        {
            ProductAppInfo info = new ProductAppInfo();
            // The title and file version from ProductAppInfo are written at Info level as two
            // separate entries.
            log.Info(Resources.LogHelper_RecodeAppInfo_AppTitle + info.AssemblyTitle);
            log.Info(Resources.LogHelper_RecodeAppInfo_AppVersion + info.FileVersion);
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>记录未捕获的错误日志。</para>
        /// <para>在应用程序启动时进行日志基本格式化，并自动启用日志记录错误信息。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="log">默认的日志记录器</param>
        public static void RecodeUnknowError(ILog log = null)
        {
            // Only subscribes the exception events; it writes nothing by itself.
            ProcessUnknowError(log);
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>记录未捕获的错误日志。</para>
        /// <para>在应用程序启动时进行日志基本格式化，并自动启用日志记录错误信息。</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="title">日志标题</param>
        /// <param name="sender">日志发送者</param>
        /// <param name="msg">日志消息</param>
        /// <param name="error">日志错误信息</param>
        /// <param name="log">默认的日志记录器</param>
        public static void RecodeUnknowError(string title, object sender, string msg, Exception error, ILog log = null)
        {
            if (log == null)
            {
                // Without a logger, the one named after the sender's runtime type is used, or
                // LogHelper's type when the sender is null.
                log = LogManager.GetLogger(sender?.GetType() ?? typeof(LogHelper));
            }

            // The composed message goes to the Error level, with the exception attached when one
            // exists so appenders can render its stack.
            if (error != null)
            {
                log.Error(msg, error);
            }
            else
            {
                log.Error(msg);
            }
        }

        /// <summary>
        /// 重设 log4net 日志文件的路径
        /// </summary>
        public static void SetLogPath(string logFilePart, string pathPropertiyName = "LogPath")
        {
            // The property is set before reconfiguring, so the configuration read by the
            // parameterless Configure call can resolve it by name; that call reads the
            // application's configuration file.
            GlobalContext.Properties[pathPropertiyName] = logFilePart;
            XmlConfigurator.Configure();
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>重设日志系统</para>
        /// <para>这个方法主要是用来重设 log4net，之后它会开始拉取记录的日志，并将日志保存到文件中</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="logPath">日志的目录</param>
        /// <param name="logFile">日志的文件名称</param>
        public static void StartLogSystem(string logPath = "logs", string logFile = "logFile", Type logWriterType = null)
        {
            // Configuration must come first, because the logger fetched below and every entry it
            // writes depend on the appenders set up here.
            ConfigureDefaultLog4Net(logPath, logFile);

            logWriterType = logWriterType ?? typeof(LogHelper);

            ILog log = LogManager.GetLogger(logWriterType);
            // Subscribes the process exception events so they are logged through this logger.
            RecodeUnknowError(log);
            RecodeSystemInfo(log);
            RecodeAppInfo(log);
        }


        /// <summary>-----------------------------------------------------------------
        /// <para>输出日志</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="sender">日志发送者</param>
        /// <param name="message">日志消息</param>
        /// <param name="exception">日志的异常</param>
        public static void WriteLog(object sender, string message, Exception exception = null)
        {
            // Without an explicit level, an entry becomes Info, or Error when an exception is
            // given. It then goes through the object overload, which picks the logger from the
            // sender.
            WriteLog(sender, new LoggingEventArgs(message, exception));
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>输出日志</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="logWriter">日志系统</param>
        /// <param name="message">日志消息</param>
        /// <param name="exception">日志的异常</param>
        public static void WriteLog(ILog logWriter, string message, Exception exception = null)
        {
            WriteLog(logWriter, new LoggingEventArgs(message, exception));
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>输出日志</para>
        /// <para>此方法为最初始的方法，默认当</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="logWriter">默认的日志记录器</param>
        /// <param name="logs">日志的参数</param>
        public static void WriteLog(object logWriter, params LoggingEventArgs[] logs)
        {
            // An ILog sender is used as it is, null falls back to LogHelper's logger, and any
            // other object selects the logger named after its runtime type.
            ILog logger = logWriter as ILog ?? (logWriter == null ? GetDefaultLogWriter() : LogManager.GetLogger(logWriter.GetType()));
            WriteLog(logger, logs);
        }

        /// <summary>-----------------------------------------------------------------
        /// <para>输出日志</para>
        /// <para>此方法为最初始的方法，适用所有可以获取的日志，上层可以自行对方法进行拆分</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="logWriter">默认的日志记录器</param>
        /// <param name="logs">日志的参数</param>
        public static void WriteLog(ILog logWriter, params LoggingEventArgs[] logs)
        {
            // A null writer falls back to the logger named after LogHelper.
            logWriter = logWriter ?? GetDefaultLogWriter();

            foreach (LoggingEventArgs log in logs)
            {

                // The delegate's (object, Exception) signature matches the ILog level methods, so
                // each one can be bound directly.
                LogWriteFunc func;

                switch (log.Type)
                {
                    case LoggingType.Debug:
                        func = logWriter.Debug;
                        break;
                    case LoggingType.Error:
                        func = logWriter.Error;
                        break;
                    case LoggingType.Fatal:
                        func = logWriter.Fatal;
                        break;
                    case LoggingType.Info:
                        func = logWriter.Info;
                        break;
                    case LoggingType.Warn:
                        func = logWriter.Warn;
                        break;
                    // Display entries are not written: with no method bound, the null-conditional
                    // call below does nothing.
                    case LoggingType.Display:
                        func = null;
                        break;
                    // Level values outside the listed cases are written at Info rather than
                    // dropped.
                    default:
                        func = logWriter.Info;
                        break;
                }

                func?.Invoke(log.Message, log.Error);
            }
        }


        internal static void TestMultiLanguage()
        {
            // The calling thread's UI culture is set before each lookup, so the same resource is
            // traced in three cultures; the thread keeps the last culture afterwards.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            Trace.WriteLine(Resources.LogHelper_TestMultiLanguage_MultiLanguageString);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            Trace.WriteLine(Resources.LogHelper_TestMultiLanguage_MultiLanguageString);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-TW");
            Trace.WriteLine(Resources.LogHelper_TestMultiLanguage_MultiLanguageString);
        }

        private static ILog GetDefaultLogWriter()
        {
            // Named after LogHelper, so every entry without a sender shares this logger.
            return LogManager.GetLogger(typeof(LogHelper));
        }

        private static string GetWriterName(object writer)
        {
            // A null writer gives empty text and a null name. Otherwise the namespace is cut off:
            // "A.B.Worker" gives "Worker", and a nested type keeps its "+" part, so
            // "A.Outer+Inner" gives "Outer+Inner".
            string typeName = $"{writer?.GetType()}";
            if (typeName.Length == 0)
            {
                return null;
            }

            string[] words = typeName.Split('.');
            if (words.Length == 0)
            {
                return typeName;
            }

            return words[words.Length - 1];
        }

        private static void ProcessUnknowError(string title, object sender, object error,
            ProcessUnknowErrorFuncHandler func)
        {
            // The text has four lines, each formatted from a resource string: the sender, the
            // sender's type, the error's type, then the content.
            StringBuilder builder = new StringBuilder();
            // 整合提示消息，方便调试和问题反馈
            builder.AppendLine(string.Format(Resources.LogHelper_ProcessUnknowError_InfoSender, sender));
            builder.AppendLine(string.Format(Resources.LogHelper_ProcessUnknowError_InfoSenderType, sender?.GetType()));
            builder.AppendLine(string.Format(Resources.LogHelper_ProcessUnknowError_InfoType, error?.GetType()));

            Exception exception = error as Exception;
            // A non-Exception error object still contributes its ToString text, but the handler
            // then receives null as the exception.
            string errMsg = exception?.ToString() ?? $"{error}";
            builder.AppendLine(string.Format(Resources.LogHelper_ProcessUnknowError_InfoContent, Environment.NewLine,
                errMsg));

            // With a null handler the event is observed but nothing is recorded.
            func?.Invoke(title, sender, builder.ToString(), exception);
        }


        /// <summary>
        /// Shaped like ILog's level methods so WriteLog can choose one per entry.
        /// </summary>
        private delegate void LogWriteFunc(object message, Exception error);


        /// <summary>
        /// 记录未知错误处理器
        /// </summary>
        public delegate void ProcessUnknowErrorFuncHandler(string title, object sender, string msg, Exception error);
    }

}
