using System;
using System.Linq;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 枚举的辅助类：一个（标志）枚举值与它所含的各个定义值
    /// </summary>
    public class EnumExtensions<T> where T : struct, Enum
    {
        /// <summary>
        /// 由多个值组合成一个标志值
        /// </summary>
        public EnumExtensions(T[] values)
        {
            Values = values;
            Value = (T)Enum.ToObject(typeof(T), values.Aggregate(0L, (sum, item) => sum | System.Convert.ToInt64(item)));
        }

        /// <summary>
        /// 将一个标志值拆成它所含的定义值
        /// </summary>
        public EnumExtensions(T value)
        {
            Value = value;
            long number = System.Convert.ToInt64(value);
            Values = GetValues().Where(item =>
            {
                long flag = System.Convert.ToInt64(item);
                return flag != 0 && (number & flag) == flag;
            }).ToArray();
        }

        public T Value { get; }

        public T[] Values { get; }

        /// <summary>
        /// 获取枚举的全部定义值
        /// </summary>
        public static T[] GetValues()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// 将名称或数值转为枚举的定义值，无法转换时返回 <paramref name="defaultValue"/>
        /// </summary>
        public static T TryParse(object value, T defaultValue)
        {
            if (value is string text)
            {
                return Enum.TryParse(text, true, out T result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
            }
            if (value == null || !Enum.IsDefined(typeof(T), System.Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(T)))))
            {
                return defaultValue;
            }
            return (T)Enum.ToObject(typeof(T), value);
        }
    }
}
