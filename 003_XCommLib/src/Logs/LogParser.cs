/*
 * Parses a log4net text log into Log entries. The whole file is read into memory at construction,
 * with the encoding either given or detected, and the class is its own enumerator over those
 * lines. A line counts as an entry header when it contains the timestamp, [thread], class and
 * level pattern; lines before the first header are skipped. Following lines that aren't headers
 * are attached to the entry above as continuation text. Because GetEnumerator returns the instance
 * itself, a second enumeration continues where the first stopped unless Reset is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using X.CommLib.Office;

namespace X.CommLib.Logs
{

    public class LogParser : IEnumerable<Log>, IEnumerator<Log>, IDisposable
    {





        private readonly string[] _lines;
        /// <summary>
        /// Index of the last line read; -1 before the first read.
        /// </summary>
        private int _linePostion = -1;




        public LogParser(string logPath, Encoding encoding = null)
        {
            // ReadAllLines loads every line and closes the file, so no file handle is held
            // afterwards.
            _lines = File.ReadAllLines(logPath, GetFileEncoding(logPath, encoding));
            Reset();
        }



        public IEnumerator<Log> GetEnumerator()
        {
            // Returns the same instance rather than a fresh enumerator, so position is shared
            // across enumerations.
            return this;
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }



        public bool MoveNext()
        {
            // Current becomes null once the lines run out, and that ends the enumeration.
            Current = ReadNextLog();
            return Current != null;
        }

        public void Reset()
        {
            _linePostion = -1;
        }


        public Log Current { get; private set; }


        object IEnumerator.Current => Current;


        /// <summary>
        /// The pattern is not anchored, so a header may appear anywhere in a line. The class and
        /// level must each be a single word with no dots, for example "&lt;yyyy-MM-dd
        /// HH:mm:ss,fff&gt; [12] Worker INFO started".
        /// </summary>
        private static readonly Regex LogRegexObj = new Regex(@"(?<time>\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2},\d{3}) \[(?<thread>\d+)\] (?<class>\w+) (?<type>\w+) (?<msg>.*)");


        public static Log[] ReadAllLogs(string logPath, Encoding encoding = null)
        {
            List<Log> logs = new List<Log>();
            using (LogParser reader = new LogParser(logPath, encoding))
            {
                foreach (var item in reader)
                {
                    logs.Add(item);
                }
            }

            return logs.ToArray();
        }


        private Log ReadNextLog()
        {
            string line;
            do
            {
                // Lines that aren't headers are skipped until one is found or the lines run out.
                line = ReadLine();
                if (line == null)
                {
                    return null;
                }
            } while (!IsLogLine(line));

            Log log = CreateLog(line);

            // Example: lines header1, "  at Foo", header2 give entry one with "  at Foo" plus a
            // newline attached, and the position is left so that the next call reads header2.
            string message = ReadMoreMessage();
            if (!string.IsNullOrEmpty(message))
            {
                log.AttachMessage(message);
            }

            return log;
        }

        private string ReadLine()
        {
            _linePostion++;

            if (_linePostion >= _lines.Length)
            {
                return null;
            }
            return _lines[_linePostion];
        }

        private static Log CreateLog(string line)
        {
            Match match = LogRegexObj.Match(line);
            if (!match.Success)
            {
                // Only reached for a line that fails the header pattern; ReadNextLog checks the
                // pattern before calling this.
                throw new FormatException($"非日志内容：{line}");
            }

            string dateValue = match.Groups["time"].Value;
            // Invariant culture and an exact format with comma-separated milliseconds, matching
            // what the regex captures.
            DateTime date = DateTime.ParseExact(dateValue, "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture);

            int threadValue = int.Parse(match.Groups["thread"].Value);
            string writer = match.Groups["class"].Value;

            string logTypeValue = match.Groups["type"].Value;
            var logType = Log.ParseLogType(logTypeValue);

            string msgValue = match.Groups["msg"].Value;

            return new Log
            {
                Date = date,
                Thread = threadValue,
                Writer = writer,
                Type = logType,
                Message = msgValue
            };
        }

        private string ReadMoreMessage()
        {
            StringBuilder builder = new StringBuilder();
            while (true)
            {
                // Remembers the position so that a header or end of lines found by the peek below
                // can be unread.
                int pos = _linePostion;
                string line = ReadLine();
                // Empty lines are never headers, so they become part of the continuation text.
                if (line == null || IsLogLine(line))
                {
                    _linePostion = pos;
                    return builder.ToString();
                }

                builder.AppendLine(line);
            }


        }

        private bool IsLogLine(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return false;
            }
            return LogRegexObj.IsMatch(line);
        }

        private static Encoding GetFileEncoding(string logPath, Encoding encoding)
        {
            if (encoding != null)
            {
                return encoding;
            }

            FileCharsetDetector fileCharset = new FileCharsetDetector();
            // Encoding is detected from the file only when the caller passed none.
            return fileCharset.GetFileCharset(logPath);
        }

        /// <summary>
        /// Finalizes an instance of the LogParser class
        /// </summary>
        ~LogParser()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes of resources
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Nothing to release, since the lines are already held in memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

}
