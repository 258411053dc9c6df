namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 对象类型转换的扩展方法
    /// </summary>
    public static class ObjectConvertExtension
    {
        /// <summary>
        /// 将值转换为指定类型，值为空或无法转换时返回 <paramref name="defaultValue"/>
        /// </summary>
        public static T Convert<T>(this object value, T defaultValue)
        {
            return ObjectDetailOutput.Convert(value, defaultValue);
        }
    }
}
