/*
 * Wraps a System.Configuration Configuration object and reads its appSettings entries as typed
 * values. A missing key or text that will not parse falls back to a default supplied by the
 * caller. The public constructors open either the running program's own configuration or a named
 * .config file through LoadConfiguration. All typed getters funnel into the converter-based
 * GetAppValue, which reads under SyncRoot. Refresh reopens the same file from disk under that
 * lock, and subclasses reuse the protected Configuration, AppSettings and lock to change values.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using X.CommLib.Properties;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 应用配置辅助类
    /// </summary>
    public class AppConfigReader
    {
        /// <summary>
        /// 同步对象
        /// </summary>
        protected readonly object SyncRoot = new object();

        /// <summary>
        /// 配置对象
        /// </summary>
        protected Configuration Configuration;


        /// <summary>
        /// 配置文件的所有Key
        /// </summary>
        public string[] AllKeys
        {
            // Reads the key list from the current appSettings section on each access, so after
            // Refresh it reflects the newly opened file.
            get { return AppSettings.AllKeys; }
        }

        /// <summary>
        /// 配置节点阿
        /// </summary>
        protected KeyValueConfigurationCollection AppSettings
        {
            // Resolved on every access rather than cached, so it follows Configuration when
            // Refresh replaces it.
            get { return Configuration.AppSettings.Settings; }
        }

        /// <summary>
        /// 通过指定文件加载一个配置项
        /// </summary>
        /// <param name="appFile"></param>
        public AppConfigReader(string appFile) : this(LoadConfiguration(appFile))
        {
        }

        /// <summary>
        /// 加载当前的所有配置项目
        /// </summary>
        public AppConfigReader() : this(LoadCurrentConfiguration())
        {
        }

        /// <summary>
        /// 使用一个静态配置文件进行初始化
        /// </summary>
        /// <param name="configuration"></param>
        protected AppConfigReader(Configuration configuration)
        {
            // Both public constructors end here, and the data stays as of this moment until
            // Refresh reopens the file.
            this.Configuration = configuration;
        }

        /// <summary>
        /// 获取调用控制的属性名称
        /// </summary>
        /// <param name="calltype"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [Obsolete("用在属性中会因为 inline 而导致无法正常工作", true)]
        public static string GetCallPropertyName(string calltype, int index = 2)
        {
            // Frame 0 is this method and frame 1 its direct caller, so the default index of 2
            // looks at the caller's caller.
            var stackTrace = new StackTrace();
            // An index at or past the frame count is rejected before GetFrame is called.
            if (index >= stackTrace.FrameCount)
            {
                throw new ArgumentException(string.Format("当前索引 {0}已经超出最大调用堆栈索引 {1}", index, stackTrace.FrameCount), "index");
            }

            var frame = stackTrace.GetFrame(index); // 这并不是调用它的属性，而是调用它的属性的属性的时候传入的字符串，所以该值应该选择 3
            var methodBase = frame.GetMethod();
            var methodName = methodBase.Name;

            // Property accessors compile to methods named get_X and set_X, so the prefix check
            // confirms the frame is the requested accessor kind; any calltype other than get or
            // set is refused.
            switch (calltype)
            {
                case "get":
                    if (!methodName.StartsWith("get_"))
                    {
                        throw new ArgumentException(string.Format(Resources.AppConfigReader_GetCallPropertyName_AllowGetPropertyOnly , methodName));
                    }
                    break;
                case "set":
                    if (!methodName.StartsWith("set_"))
                    {
                        throw new ArgumentException(string.Format(Resources.AppConfigReader_GetCallPropertyName_AllowSetPropertyOnly, methodName));
                    }
                    break;
                default:
                    throw new ArgumentException(string.Format(Resources.AppConfigReader_GetCallPropertyName_AllowGetOrSetPropertyOnly, calltype), "calltype");
            }

            // Both prefixes are four characters long, so Substring(4) leaves the bare property
            // name: get_Timeout gives Timeout.
            return methodName.Substring(4);
        }


        /// <summary>
        /// 设置一个配置项，如果文件为空，则使用默认配置，如果文件不为空，则使用指定配置文件
        /// </summary>
        /// <param name="appFile"></param>
        public static Configuration LoadConfiguration(string appFile = null)
        {
            // A null file means the running program's own configuration, the same result as the
            // parameterless constructor.
            if (appFile == null)
            {
                return LoadCurrentConfiguration();
            }

            // Relative names are resolved under AppPathBase.RunPath first, while rooted paths pass
            // through unchanged.
            appFile = LoadAppFileFullPath(appFile);
            var extension = Path.GetExtension(appFile);
            // 判断该appFile 的扩展名称是否为 .config
            if (string.Compare(extension, ".config", StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new NotSupportedException(Resources.AppConfigReader_LoadConfiguration_ExtensionMostBeConfig);
            }

            // The .config extension is stripped here: for C:\App\Tool.exe.config the directory is
            // C:\App and the name is Tool.exe, which gives the executable path that
            // OpenExeConfiguration expects.
            var appDir = Path.GetDirectoryName(appFile);
            var appName = Path.GetFileNameWithoutExtension(appFile);
            if (string.IsNullOrEmpty(appName))
            {
                throw new ApplicationException(Resources.AppConfigReader_LoadConfiguration_PleaseEnterValidFileName);
            }
            var fullPath = string.IsNullOrEmpty(appDir) ? appName : Path.Combine(appDir, appName);

            // The path without .config must exist, because OpenExeConfiguration takes that path
            // and appends .config itself; a lone Tool.exe.config with no Tool.exe beside it fails
            // here.
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException(Resources.AppConfigReader_LoadConfiguration_MustWantSameFileWithName, fullPath);
            }

            return ConfigurationManager.OpenExeConfiguration(fullPath);
        }

        /// <summary>
        /// 获取布尔属性值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public bool GetAppBool(string keyName, bool defValue = false)
        {
            // Text that bool.TryParse rejects, such as yes or 1, yields defValue just as a missing
            // key does; True and false in any letter case are accepted.
            return GetAppValue(keyName, input =>
            {
                bool outValue;
                return bool.TryParse(input, out outValue) ? outValue : defValue;
            }, defValue);
        }


        /// <summary>
        /// 获取浮点属性值
        /// </summary>
        /// <param name="keyName">读取的特征名称</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        public double GetAppDouble(string keyName, double defValue)
        {
            // Double.TryParse without a format provider uses the current culture, so how a decimal
            // separator in the file is read depends on the machine's culture settings.
            return GetAppValue(keyName, input =>
            {
                double outValue;
                return Double.TryParse(input, out outValue) ? outValue : defValue;
            }, defValue);
        }

        /// <summary>
        /// 获取Int 属性值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public int GetAppInt(string keyName, int defValue)
        {
            // Values outside the Int32 range, or text with a decimal point, fail TryParse and give
            // defValue.
            return GetAppValue(keyName, input =>
            {
                int outValue;
                return Int32.TryParse(input, out outValue) ? outValue : defValue;
            }, defValue);
        }

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public string GetAppString(string keyName, string defValue = "")
        {
            // The identity converter returns the stored text unchanged, so a key that exists with
            // an empty value gives an empty string rather than defValue.
            return GetAppValue<string>(keyName, input => input, defValue);
        }

        /// <summary>
        /// 获取一个时间间隔，配置文件中该属性值应该为秒数
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public TimeSpan GetAppTimSpan(string keyName, TimeSpan defValue)
        {
            // The file holds seconds as a double, so 90 gives one minute thirty seconds and 0.5
            // gives half a second; the default goes in as seconds and comes back as a TimeSpan.
            return TimeSpan.FromSeconds(GetAppDouble(keyName, defValue.TotalSeconds));
        }

        /// <summary>
        /// 获取Unit 属性值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public uint GetAppUint(string keyName, uint defValue)
        {
            // Negative numbers fail UInt32.TryParse and fall back to defValue.
            return GetAppValue(keyName, input =>
            {
                uint outValue;
                return UInt32.TryParse(input, out outValue) ? outValue : defValue;
            }, defValue);
        }

        /// <summary>
        /// 获取配置值，如果配置不存在则使用默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName"></param> 配置Key
        /// <param name="converter"></param>  配置值自动装换器
        /// <param name="defValue"> 在无法装换时将使用此默认值</param>
        /// <returns></returns>
        public T GetAppValue<T>(string keyName, Converter<string, T> converter, T defValue = default(T))
        {
            // The lookup is locked so a concurrent Refresh cannot swap Configuration in the middle
            // of a read; the converter also runs inside the lock.
            lock (SyncRoot)
            {
                var keyVal = AppSettings[keyName];
                // A missing key returns defValue without calling the converter, while a present
                // key always goes through the converter, which decides what bad text becomes.
                return keyVal == null ? defValue : converter(keyVal.Value);
            }
        }


        /// <summary>
        /// 获取当前的配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public T GetAppValue<T>(string keyName, T defValue = default(T))
        {
            // Converting a present value is left to ObjectDetailOutput.Convert, which also
            // receives defValue; a missing key returns defValue directly.
            Converter<string, T> converter = value => ObjectDetailOutput.Convert<T>(value, defValue);
            return GetAppValue(keyName, converter, defValue);
        }

        /// <summary>
        /// 获取链接字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetConnectionString(string key)
        {
            // Reads the connectionStrings section without taking SyncRoot, and the
            // null-conditional turns an unknown name into null.
            var connectAppValue = Configuration.ConnectionStrings.ConnectionStrings[key];
            return connectAppValue?.ConnectionString;
        }

        /// <summary>
        /// 跟新配置信息
        /// </summary>
        public void Refresh()
        {
            lock (SyncRoot)
            {
                // Reopens the current configuration's own file path through a file map, so edits
                // not yet saved are replaced by the contents on disk.
                var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Configuration.FilePath };
                Configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            }
        }

        /// <summary>
        /// 删除配置的 Key
        /// </summary>
        /// <param name="keyName"></param>
        public void RemoveKey(string keyName)
        {
            lock (SyncRoot)
            {
                // Removes the key from the in-memory section only; the file changes only when the
                // configuration is saved.
                AppSettings.Remove(keyName);
            }
        }


        /// <summary>
        /// 获取当前属性值， 当前属性名称为 Key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="defaultValue"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected T InnerGetValue<T>(T defaultValue = default(T),
            [System.Runtime.CompilerServices.CallerMemberName]string key = null)
        {
            // CallerMemberName supplies the calling property's name, so a subclass property named
            // Timeout reads the key Timeout without a string literal.
            return GetAppValue(key, defaultValue);
        }

        /// <summary>
        /// Turns a relative name into a path under AppPathBase.RunPath; if the file exists the
        /// combined path is returned as it is, otherwise it is normalised by GetFullPath.
        /// </summary>
        private static string LoadAppFileFullPath(string appFile)
        {
            if (Path.IsPathRooted(appFile))
            {
                return appFile;
            }

            var filePath = Path.Combine(AppPathBase.RunPath, appFile);

            if (!File.Exists(filePath))
            {
                // 此时没有相对应的配置文件信息，将直接返回其全路径
                return Path.GetFullPath(filePath);
            }

            return filePath;
        }

        /// <summary>
        /// ConfigurationUserLevel.None opens the configuration of the running executable, not a
        /// per-user file.
        /// </summary>
        private static Configuration LoadCurrentConfiguration()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }
    }
}
