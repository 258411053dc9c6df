/*
 * Extends AppConfigReader with writing: SetAppValue adds or overwrites appSettings entries under
 * the inherited SyncRoot and then raises OnPropertyValueChangedEvent, and DeleteValue removes
 * entries. Changes stay in memory until Save writes the Configuration to its file, and every value
 * is stored as a string, with objects converted through ToString.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// Windows Form 客户端程序配置读写辅助类
    /// </summary>
    public class AppConfigWriter : AppConfigReader
    {
        /// <summary>
        /// 创建当前应用配置写入对象
        /// </summary>
        public AppConfigWriter()
        {
        }

        /// <summary>
        /// 直接使用应用配置写入器
        /// </summary>
        /// <param name="appPath"></param>
        public AppConfigWriter(string appPath) : base(appPath)
        {
        }

        /// <summary>
        /// 当值改变时触发事件
        /// </summary>
        public event EventHandler<PropertyValueChangedEventArgs> OnPropertyValueChangedEvent;


        /// <summary>
        /// 删除配置项
        /// </summary>
        /// <param name="keyName"></param>
        public void DeleteValue(string keyName)
        {
            // Removes from the in-memory section without taking SyncRoot; the removal reaches the
            // file only after Save.
            AppSettings.Remove(keyName);
        }

        /// <summary>
        /// 保存修改
        /// </summary>
        public void Save()
        {
            // Writes the whole in-memory configuration, including every add and remove since it
            // was loaded or refreshed, to its file.
            Configuration.Save();
        }


        /// <summary>
        /// 直接将对象转换成字符串写入配置文件
        /// </summary>
        /// <param name="keyName"></param> 对象关键Key
        /// <param name="value"></param> 对象
        public void SetAppValue(string keyName, object value)
        {
            // Null becomes an empty string, so the key is still created; an int 4 is stored as the
            // text 4.
            SetAppValue(keyName, (value == null ? null : value.ToString()) ?? string.Empty);
        }

        /// <summary>
        /// 设置配置项到应用配置文件
        /// </summary>
        /// <param name="keyName"></param>配置关键字
        /// <param name="value"></param> 配置值
        public void SetAppValue(string keyName, string value)
        {
            lock (SyncRoot)
            {
                // The indexer returns null for a missing key, which decides between Add and
                // changing the existing element's Value.
                if (AppSettings[keyName] == null)
                {
                    AppSettings.Add(keyName, value);
                }
                else
                {
                    AppSettings[keyName].Value = value;
                }
            }

            // Raised after the lock is released and on every call, even when the new text equals
            // the old; handlers receive only the key.
            if (OnPropertyValueChangedEvent != null)
            {
                OnPropertyValueChangedEvent(this, new PropertyValueChangedEventArgs(keyName));
            }
        }

        /// <summary>
        /// 设置该属性值， 当前属性名称为 Key
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        protected void InnerSetValue(object value, [System.Runtime.CompilerServices.CallerMemberName]string key = null)
        {
            // CallerMemberName makes the calling property's name the key, pairing with
            // InnerGetValue in the base class.
            SetAppValue(key, value);
        }

        /// <summary>
        /// 一个比较简单的测试
        /// </summary>
        static void Test()
        {
            // Creates a file named AppTest so that LoadConfiguration's existence check passes,
            // then edits AppTest.config; test ends as 4, test2 is removed before Save, and only
            // the AppTest file is deleted afterwards.
            var testApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "AppTest");
            var testAppPath = string.Format("{0}.config", testApp);

            try
            {
                File.WriteAllText(testApp, "为了测试而创建");

                // 创建配置文件
                var config = new AppConfigWriter(testAppPath);

                config.SetAppValue("testString", "我是测试字符串");
                config.SetAppValue("test", 1);
                config.SetAppValue("test", 2);
                config.SetAppValue("test", 3);
                config.SetAppValue("test", 4);
                config.SetAppValue("test2", 21);
                config.SetAppValue("test2", 22);
                config.SetAppValue("test2", 23);

                config.DeleteValue("test2");
                config.Save();
            }
            finally
            {
                if (File.Exists(testApp))
                {
                    File.Delete(testApp);
                }
            }
        }
    }
}
