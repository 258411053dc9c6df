using System;
using System.Runtime.CompilerServices;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// JsonDatas 实体
    /// </summary>
    public class JsonValues
    {
        /// <summary>
        /// 保存路径
        /// </summary>
        private readonly string savekey;

        /// <summary>
        /// 初始化一个实体
        /// </summary>
        /// <param name="jsonDatas">Json数据</param>
        /// <param name="savekey">保存前缀</param>
        public JsonValues(JsonDatas jsonDatas, string savekey)
        {
            this.JsonDatas = jsonDatas;
            this.savekey = savekey;
        }

        /// <summary>
        /// 使用类名称时可以使用该构造器
        /// </summary>
        /// <param name="jsonDatas"></param>
        /// <param name="type"></param>
        public JsonValues(JsonDatas jsonDatas, Type type) : this(jsonDatas, GetSaveKeyFromType(type))
        {
        }

        /// <summary>
        /// 获取当前实体绑定的 Json 数据
        /// </summary>
        protected JsonDatas JsonDatas { get; private set; }

        /// <summary>
        /// 获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            // The prefix is joined with no separator: prefix "Settings" and key "Width" give
            // "SettingsWidth".
            return JsonDatas.GetValue(savekey + key, defaultValue);
        }

        /// <summary>
        /// 保存当 JSon
        /// </summary>
        public void Save()
        {
            this.JsonDatas.Save();
        }

        /// <summary>
        /// 设置Json值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, object value)
        {
            // Writes go to the shared JsonDatas, so instances with the same prefix see each
            // other's values.
            this.JsonDatas.SetValue(savekey + key, value);
        }

        /// <summary>
        /// 设置该属性值， 当前属性名称为 Key
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        protected void InnerSetValue(object value, [CallerMemberName]string key = null)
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
        protected T InnerGetValue<T>(T defaultValue = default(T), [CallerMemberName]string key = null)
        {
            return GetValue(key, defaultValue);
        }

        private static string GetSaveKeyFromType(Type type)
        {
            var typeFullName = type.ToString();
            // Keeps the text after the last dot. For example X.App.Settings gives "Settings", and
            // a nested X.App.Outer+Inner gives "Outer+Inner".
            var lastPointIndex = typeFullName.LastIndexOf('.');
            if (lastPointIndex == -1)
            {
                return typeFullName;
            }

            var name = typeFullName.Substring(lastPointIndex + 1);
            // A name ending in a dot leaves nothing after it, so the full name is used.
            return string.IsNullOrWhiteSpace(name) ? typeFullName : name;
        }
    }
}
