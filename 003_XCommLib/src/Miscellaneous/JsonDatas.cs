/*
 * Keeps named values in a case-insensitive in-memory dictionary that can be loaded from and saved
 * to a JSON file, with reads and writes guarded by a ReaderWriterLockSlim. Initialize or
 * LoadFromJson merges a file's entries into the dictionary, and Initialize also records the path
 * used by the parameterless Save. SetValue and the indexer add or overwrite entries, and GetValue
 * hands stored objects to ObjectDetailOutput.Convert. Saving writes $type names for objects while
 * loading ignores them, so values come back as Json.NET's own primitive and token types, not the
 * types that were stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Newtonsoft.Json;
using X.CommLib.Properties;

namespace X.CommLib.Miscellaneous
{
    public class JsonDatas
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        private string filePath = null;

        /// <summary>
        /// Case-insensitive, so Name and NAME refer to the same entry.
        /// </summary>
        private readonly IDictionary<string, object> innerDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Recursion is required because Save holds the read lock while calling ToString, which
        /// takes the read lock again.
        /// </summary>
        private readonly ReaderWriterLockSlim lockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// 获取列表中的所有 Key 的副本
        /// </summary>
        public string[] Keys
        {
            get
            {
                try
                {
                    lockSlim.EnterReadLock();
                    // The copy is made under the read lock, so callers can iterate it while other
                    // threads write.
                    var keys = innerDictionary.Keys;
                    var results = new string[keys.Count];
                    keys.CopyTo(results, 0);

                    return results;
                }
                finally
                {
                    lockSlim.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Builds a new settings object on every call; TypeNameHandling.All with the Full assembly
        /// format writes assembly-qualified type names for objects in the output.
        /// </summary>
        private static JsonSerializerSettings SerializerSettings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    TypeNameAssemblyFormat = FormatterAssemblyStyle.Full
                };
            }
        }

        /// <summary>
        /// 设置以及获取对应的值
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                object value;
                // A missing key and a key stored with a null value both read as null.
                if (!TryGetValue(key, out value))
                {
                    return null;
                }

                return value;
            }
            set
            {
                SetValue(key, value);
            }
        }

        /// <summary>
        /// 设置该属性值， 当前属性名称为 Key
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        protected void InnerSetValue(object value, [System.Runtime.CompilerServices.CallerMemberName]string key = null)
        {
            SetValue(key, value);
        }

        /// <summary>
        /// 获取该属性值，当前属性名称为 Key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="defaultValue"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected T InnerGetValue<T>(T defaultValue = default(T), [System.Runtime.CompilerServices.CallerMemberName]string key = null)
        {
            return this.GetValue(key, defaultValue);
        }

        /// <summary>
        /// 直接设置Json值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, object value)
        {
            try
            {
                lockSlim.EnterWriteLock();
                // An existing key is overwritten in place and a new one is added, so SetValue
                // never fails on a duplicate key.
                if (innerDictionary.ContainsKey(key))
                {
                    // Key 存在，仅修改值的内容
                    innerDictionary[key] = value;
                    return;
                }

                innerDictionary.Add(key, value);
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// 获取Json数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">Json Key</param>
        /// <param name="defaultValue">默认值</param>
        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            object jsonValue;
            if (!TryGetValue(key, out jsonValue))
            {
                return defaultValue;
            }

            // Json.NET reads whole numbers into object as long, so an int 123 comes back as long
            // 123 after a reload; it is narrowed here, and Convert.ToInt32 throws
            // OverflowException for values beyond the Int32 range.
            if (jsonValue is long && typeof(T) == typeof(int))
            {
                jsonValue = Convert.ToInt32(jsonValue);
            }

            return ObjectDetailOutput.Convert(jsonValue, defaultValue);
        }


        /// <summary>
        /// 进行初始化
        /// </summary>
        /// <param name="path"></param>
        public void Initialize(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(Resources.JsonDatas_Initialize_InvalidConfigurationFilePath, "path");
            }

            // A path to a file that does not exist yet is accepted: nothing is loaded, and the
            // first Save creates the file.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                string jsonText = File.ReadAllText(path);
                // Loaded entries are merged into whatever the dictionary already holds, replacing
                // keys with the same name.
                LoadFromJson(jsonText);
            }

            // Recorded only after a successful load, so a parse failure leaves the previous path
            // in place.
            this.filePath = path;
        }

        /// <summary>
        /// 从文件中读取
        /// </summary>
        public void LoadFromFile(string file)
        {
            Initialize(file);
        }

        /// <summary>
        /// 使用 Json 进行加载
        /// </summary>
        /// <param name="json"></param>
        public void LoadFromJson(string json)
        {
            // Null, empty or whitespace-only text does nothing.
            if (string.IsNullOrWhiteSpace(json))
                return;

            // 读取时不按 $type 创建类型，对象值保留为 Json 元素，由 GetValue 转换
            var jsonValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
            // 从每个 jsonValue 中获取预设置的 Json 值
            SetValues(jsonValues);
        }


        /// <summary>
        /// 保存到指定的文件中
        /// </summary>
        public void Save(string path)
        {
            // Calling Save() without a prior Initialize passes a null path and ends up here.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(Resources.JsonDatas_Save_NoSetSaveFilePath, "path");
            }

            // For a bare file name the directory is empty, and the file is written relative to the
            // working directory.
            var pathDir = Path.GetDirectoryName(path);

            // 如果目录为不为空并且不存在，则进行创建该路径
            if (!string.IsNullOrEmpty(pathDir) && !Directory.Exists(pathDir))
            {
                Directory.CreateDirectory(pathDir);
            }

            try
            {
                // The read lock keeps writers out from serialisation through the file write, so
                // the file matches a single snapshot.
                lockSlim.EnterReadLock();
                var jsonString = ToString();
                File.WriteAllText(path, jsonString);
            }
            finally
            {
                lockSlim.ExitReadLock();
            }
        }

        /// <summary>
        /// 保存到当前路径
        /// </summary>
        public void Save()
        {
            Save(filePath);
        }

        /// <summary>
        /// 转成Json
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            string jsonString;
            try
            {
                lockSlim.EnterReadLock();
                // Writes indented output, and the settings add $type entries for objects.
                jsonString = JsonConvert.SerializeObject(innerDictionary, Formatting.Indented, SerializerSettings);
            }
            finally
            {
                lockSlim.ExitReadLock();
            }

            return jsonString;
        }

        /// <summary>
        /// 获取Json元素
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">数据</param>
        /// <returns>是否存在该Key</returns>
        public bool TryGetValue(string key, out object value)
        {
            try
            {
                lockSlim.EnterReadLock();
                return innerDictionary.TryGetValue(key, out value);
            }
            finally
            {
                lockSlim.ExitReadLock();
            }
        }


        /// <summary>
        /// Writes test.json on the desktop, clears the dictionary and reloads the file to check a
        /// round trip; the repeated time key shows the second SetValue overwriting the first.
        /// </summary>
        static void Test()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var testFile = Path.Combine(desktopPath, "test.json");
            // 1. 测试加载json
            var json = new JsonDatas();
            json.Initialize(testFile);
            json.SetValue("时间", DateTime.Now);
            json.SetValue("string", "test");
            json.SetValue("int", 123);
            json.SetValue("时间", DateTime.Now);
            json.SetValue("double", 1.23131212313e6);

            json.Save();
            json.Clean();

            json.Initialize(testFile);

            var keys = json.Keys;
            Array.ForEach(keys, key =>
            {
            });
        }

        /// <summary>
        /// Goes through SetValue, so each entry takes the write lock and overwrites a key with the
        /// same name.
        /// </summary>
        void SetValues(IEnumerable<KeyValuePair<string, object>> dictionary)
        {
            foreach (KeyValuePair<string, object> keyValuePair in dictionary)
            {
                SetValue(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// 清空所有的项目
        /// </summary>
        private void Clean()
        {
            // Clears the entries but keeps filePath, so Initialize with the same file reloads into
            // an empty store.
            try
            {
                lockSlim.EnterWriteLock();
                innerDictionary.Clear();
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
        }
    }
}
