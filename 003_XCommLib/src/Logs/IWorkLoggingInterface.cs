using X.CommLib.Threader;

namespace X.CommLib.Logs
{
    /// <summary>
    /// 能发送日志事件的工作者接口
    /// </summary>
    public interface IWorkLoggingInterface
    {
        /// <summary>
        /// Implementations must declare this exact event name, OnLogginEvent.
        /// </summary>
        event LoggingEventHandler OnLogginEvent;
    }
}
