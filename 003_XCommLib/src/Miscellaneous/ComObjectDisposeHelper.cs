using System.Runtime.InteropServices;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// Com 对象销毁辅助类
    /// </summary>
    public class ComObjectDisposeHelper
    {
        /// <summary>
        /// 释放 COM 对象（null 与非 COM 对象不处理）
        /// </summary>
        /// <param name="obj"></param>
        public static void DisposeObject(object obj)
        {
            // Null and non-COM objects return at once, so callers can pass anything.
            if (obj == null || !Marshal.IsComObject(obj)) return;
            // FinalReleaseComObject drops every reference count of the wrapper at once. The forced
            // collection and finalizer wait let released COM objects be cleaned up before
            // returning.
            Marshal.FinalReleaseComObject(obj);
            obj = null;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// 对象释放引用减一，最低为0（null 与非 COM 对象不处理）
        /// </summary>
        /// <param name="obj"></param>
        public static void ReleaseObject(object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj)) return;
            try
            {
                // ReleaseComObject drops only one reference count, so a wrapper obtained several
                // times needs several calls.
                Marshal.ReleaseComObject(obj);
            }
            finally
            {
                obj = null;
            }
        }
    }
}
