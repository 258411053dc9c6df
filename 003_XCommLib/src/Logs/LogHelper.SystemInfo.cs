using System;
using log4net;

namespace X.CommLib.Logs
{
    public partial class LogHelper
    {
        /// <summary>-----------------------------------------------------------------
        /// <para>记录系统的基本信息</para>
        /// </summary>
        /// ----------------------------------------------------------------- </summary>
        /// <param name="log">默认的日志记录器</param>
        public static void RecodeSystemInfo(ILog log)
        {
            log.Info("操作系统：" + Environment.OSVersion);
            // Environment.Version is the CLR version. The bitness shown is that of the process,
            // not of the OS.
            log.Info("运行环境：" + Environment.Version + (Environment.Is64BitProcess ? " (64位)" : " (32位)"));
            log.Info("计算机名：" + Environment.MachineName);
        }
    }
}
