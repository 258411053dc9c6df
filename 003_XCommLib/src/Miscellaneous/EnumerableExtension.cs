using System;
using System.Collections.Generic;

namespace X.CommLib.Miscellaneous
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// 依次对每个元素及其序号（从 0 开始）执行 action
        /// </summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var i = 0;
            foreach (var item in source)
                action(item, i++);
        }
    }
}
