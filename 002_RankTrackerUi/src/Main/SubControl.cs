using System;
using DevExpress.XtraEditors;
using RankTracker.Ui.Datas;
using X.CommLib.Logs;
using X.CommLib.Threader;

namespace RankTracker.Ui.Main
{
    /// <summary>
    /// 主窗口中显示数据的子控件
    /// </summary>
    public class SubControl : XtraUserControl, IWorkLoggingInterface
    {
        /// <summary>
        /// 排名数据存储
        /// </summary>
        public RankStore RankStore { get; set; }

        /// <summary>
        /// 配置参数存储
        /// </summary>
        public ConfigStore ConfigSotre { get; set; }

        /// <summary>
        /// 日志输出
        /// </summary>
        public event LoggingEventHandler OnLogginEvent;

        /// <summary>
        /// 控件载入时用存储的数据初始化
        /// </summary>
        protected virtual void InitCore()
        {
        }

        /// <summary>
        /// InitCore runs after base.OnLoad, so Load event handlers have already run when subclass
        /// initialisation starts.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer so subclass loading code runs only in the live application.
            if (!this.DesignMode)
            {
                this.InitCore();
            }
        }

        /// <summary>
        /// 发送日志消息
        /// </summary>
        protected void SendLog(string message, Exception exception = null)
        {
            // This control is passed as the sender, so listeners can tell which sub control
            // logged.
            NormalLogginger.PostLoggingMessage(this.OnLogginEvent, this, message, exception);
        }
    }
}
