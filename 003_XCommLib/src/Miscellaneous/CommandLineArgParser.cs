/*
 * Holds command-line options as a case-insensitive dictionary of keys to values. Each argument
 * loses its start flag and is split at the first separator, and a later value for the same key
 * replaces an earlier one. An optional first argument is kept apart as AppPath and placed first
 * when Args and ArgString rebuild a quoted command line from the stored pairs. SplitArgs goes the
 * other way, splitting a raw line with the Windows shell function CommandLineToArgvW, and GetValue
 * converts stored text to a requested type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 命令行简易解析器
    /// </summary>
    public class CommandLineArgParser
    {
        private readonly string _splitFlag;
        private readonly string _startFlag;
        /// <summary>
        /// OrdinalIgnoreCase makes -Port:1 and -port:2 the same key, with the second value winning.
        /// </summary>
        private readonly IDictionary<string, string> _args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 用命令行初始化
        /// </summary>
        /// <param name="args">命令行</param>
        /// <param name="startFlag">开始标记</param>
        /// <param name="splitFlag">分隔符</param>
        /// <param name="headIsPath">首字段是否是应用程序地址</param>
        public CommandLineArgParser(string[] args, string startFlag = "-", string splitFlag = ":", bool headIsPath = true)
        {
            _startFlag = startFlag;
            _splitFlag = splitFlag;
            // With headIsPath set, the first element is taken as the program path and excluded
            // from option parsing; an empty array skips this step.
            if (args != null && args.Length > 0 && headIsPath)
            { AppPath = args[0]; args = args.Skip(1).ToArray(); }
            AddArgs(args);
        }

        /// <summary>
        /// 初始化空命令行解析器
        /// </summary>
        /// <param name="startFlag"></param>
        /// <param name="splitFlag"></param>
        /// <param name="headIsPath"></param>
        public CommandLineArgParser(string startFlag= "-", string splitFlag= ":", bool headIsPath = true)
            : this(new string[0], startFlag, splitFlag, false)
        { }

        /// <summary>
        /// 初始化空命令行解析器
        /// </summary>
        public CommandLineArgParser()
            : this(new string[0])
        { }

        /// <summary>
        /// 应用程序路径
        /// </summary>
        public string AppPath { get; set; }

        /// <summary>
        /// 获取命令行值
        /// </summary>
        /// <param name="key">参数名</param>
        /// <returns>参数值</returns>
        public string this[string key]
        {
            get
            {
                string val;
                // Unknown keys give null rather than throwing.
                if (_args.TryGetValue(key, out val))
                { return val; }
                return null;
            }
            // Setting goes through AddArgs, so assigning to an existing key overwrites its value.
            set
            { AddArgs(key, new[] { value }); }
        }

        /// <summary>
        /// 获取全部命令行字符
        /// </summary>
        public string[] Args
        {
            get
            {
                var list = new List<string>(_args.Count);
                // An empty AppPath is left out, so the output starts with the first option.
                if (!string.IsNullOrEmpty(AppPath))
                { list.Add(AppPath); }
                
                // 真正的格数化字段
                foreach (var pair in _args)
                {
                    // Each pair becomes start flag, key, separator and formatted value: key Port
                    // with value 8080 gives -Port:8080, and a pair with an empty key gives
                    // -:value.
                    var arg = string.Format("{0}{1}{2}{3}", _startFlag, pair.Key, _splitFlag, FormatValue(pair.Value));
                    list.Add(arg);
                }
                return list.ToArray();
            }
        }


        public string ArgString
        {
            get
            {
                // Joined with single spaces; values that contain spaces have already been quoted
                // by FormatValue.
                var items =Array.ConvertAll(Args, arg => string.Format("{0}", arg));

                return string.Join(" ", items);
            }
        }

        /// <summary>
        /// 获取字符值
        /// </summary>
        /// <param name="key">参数名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>参数值</returns>
        public string GetValueString(string key, string defaultValue = "")
        {
            return GetValue(key, defaultValue);
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="key">关键字</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>参数值</returns>
        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            var val = this[key];
            // Empty text counts as missing, so -Verbose: with nothing after the separator returns
            // the default.
            if (string.IsNullOrEmpty(val))
            { return defaultValue; }
            // Convert.ChangeType throws FormatException for text such as abc requested as int,
            // rather than returning the default.
            return (T)Convert.ChangeType(val, typeof(T));
        }
        
        /// <summary>
        /// 格式化命令行参数值
        /// </summary>
        /// <param name="value"> 如果为空则返回空值 </param>
        /// <returns></returns>
        private object FormatValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            { return string.Empty; }
            // Embedded quotes are escaped first, so a"b becomes a\"b whether or not the value is
            // later wrapped in quotes.
            value = value.Replace("\"", "\\\"");
            // 存在空格则认为整体是字符串
            if (value.IndexOf(" ", StringComparison.Ordinal) == -1)
            { return value; }
            // 对于加引号的值，结尾的反斜杠\在CommandLineToArgvW中会转义结尾的引号，所以需要加倍
            // ^(\\)+
            // https://msdn.microsoft.com/en-us/library/17w5ykft.aspx
            var val = Regex.Replace(value, @"(\\)+$", match => new string('\\', match.Value.Length * 2));

            // Example: C:\My Dir\ contains a space and has one trailing backslash, which is
            // doubled, so the result is that path ending in two backslashes, wrapped in double
            // quotes.
            return string.Format(@"""{0}""", val);
        }


        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            return ArgString;
        }

        /// <summary>
        /// 将多个参数添加到命令行
        /// </summary>
        /// <param name="args">命令行参数</param>
        public void AddArgs(IEnumerable<string> args)
        {
            // Each element is parsed separately, and Parse skips null or empty elements.
            foreach (var arg in args)
            {
                string key, val;
                if (Parse(arg, out key, out val))
                {
                    AddArgs(key, new[] { val });
                }
            }
        }

        /// <summary>
        /// 解析命令行
        /// </summary>
        /// <param name="arg">命令行参数</param>
        /// <param name="key">参数名</param>
        /// <param name="val">参数值</param>
        private bool Parse(string arg, out string key, out string val)
        {
            key = string.Empty;
            val = string.Empty;
            if (string.IsNullOrEmpty(arg))
            { return false; }
            // The start flag is optional on input, so both -Port:1 and Port:1 give the key Port.
            if (!string.IsNullOrEmpty(_startFlag) && arg.StartsWith(_startFlag))
            { arg = arg.Substring(_startFlag.Length); }
            var index = arg.IndexOf(_splitFlag, StringComparison.Ordinal);
            // Without a separator the whole text becomes the value under the empty key, so several
            // bare arguments overwrite one another and only the last survives.
            if (index == -1)
            { val = arg; }
            else
            {
                key = arg.Substring(0, index);
                val = arg.Substring(index + _splitFlag.Length);
            }
            // Any non-empty argument counts as parsed.
            return true;
        }

        /// <summary>
        /// 添加参数到命令行
        /// </summary>
        /// <param name="key">参数名</param>
        /// <param name="values">参数值</param>
        public void AddArgs(string key, params string[] values)
        {
            // With several values only the last one stays, and an empty array leaves the key
            // untouched.
            foreach (var val in values)
            {
                if (_args.ContainsKey(key))
                { _args[key] = val; }
                else
                { _args.Add(key, val); }
            }
        }

        /// <summary>
        /// 尝试添加参数到命令行<br />
        /// 如果为空则添加添加，如果存在值则不添加
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="value">值</param>
        /// <returns>是否添加成功</returns>
        public bool TryAddArg(string key, object value)
        {
            // Formatting through {0} turns null into an empty string and any other object into its
            // ToString text.
            var val = string.Format("{0}", value);
            string returnValue;

            // 不存在该值，应该添加
            if (!_args.TryGetValue(key, out returnValue))
            {
                _args.Add(key, val);
                return true;
            }
            // 存在该值，但是值为空，应该设置
            if (string.IsNullOrEmpty(returnValue))
            {
                // An existing empty value counts as unset and is filled in; a non-empty value is
                // kept and false is returned.
                _args[key] = val;
                return true;
            }
            // 不添加
            return false;
        }
        
        /// <summary>
        /// 使用当前值进行添加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddArg(string key, object value)
        {
            // Unlike TryAddArg, this always overwrites an existing value.
            AddArgs(key, new[] { string.Format("{0}", value) });
        }

        /// <summary>
        /// 删除多个参数
        /// </summary>
        /// <param name="keys">参数名</param>
        public void RemoveArgs(params string[] keys)
        {
            foreach (var key in keys)
            {
                // Keys that are not present are ignored.
                if (_args.ContainsKey(key))
                { _args.Remove(key); }
            }
        }

        /// <summary>
        /// Windows shell function that splits a command line by the quoting rules FormatValue
        /// writes for; it allocates the returned block, which LocalFree must release.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = true)]
        static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine,
            out int pNumArgs);

        /// <summary>
        /// 拆分命令行
        /// </summary>
        /// <param name="unsplitArgumentLine">需拆分的命令行</param>
        public static string[] SplitArgs(string unsplitArgumentLine)
        {
            int numberOfArgs;
            IntPtr ptrToSplitArgs;
            string[] splitArgs;

            ptrToSplitArgs = CommandLineToArgvW(unsplitArgumentLine, out numberOfArgs);

            // CommandLineToArgvW returns NULL upon failure.
            if (ptrToSplitArgs == IntPtr.Zero)
                throw new ArgumentException("Unable to split argument.", new Win32Exception());

            // Make sure the memory ptrToSplitArgs to is freed, even upon failure.
            try
            {
                // The block holds numberOfArgs pointers side by side, read at multiples of
                // IntPtr.Size: offsets 0, 8 and 16 in a 64-bit process.
                splitArgs = new string[numberOfArgs];

                // ptrToSplitArgs is an array of pointers to null terminated Unicode strings.
                // Copy each of these strings into our split argument array.
                for (var i = 0; i < numberOfArgs; i++)
                    splitArgs[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(ptrToSplitArgs, i * IntPtr.Size));

                return splitArgs;
            }
            finally
            {
                // Free memory
                LocalFree(ptrToSplitArgs);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);
    }
}
