using System;
using System.Diagnostics;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;

namespace X.CommLib.SoldaLia
{
    /// <summary>
    /// 常用工具
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// 用默认浏览器打开链接，失败时提示错误
        /// </summary>
        public static void OpenUrl(IWin32Window owner, string url, string urlName)
        {
            // Any failure to start the URL is shown to the user rather than thrown to the caller.
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(owner, $"无法打开{urlName}：{url}", "打开链接失败", ex);
            }
        }
    }
}
