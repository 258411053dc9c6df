using System;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 系统与进程的位数信息
    /// </summary>
    public static class GetSystemInfo
    {
        /// <summary>
        /// 是否是 64 位系统
        /// </summary>
        public static bool Is64BitSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// 当前进程是否是运行在 64 位系统上的 32 位进程(WOW64)
        /// </summary>
        public static bool IsWow64Process()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
        }
    }
}
