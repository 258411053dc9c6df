#region

using System;

#endregion

namespace RankTracker.Ui.Engine.Working
{
    /// <summary>
    /// 工作信息
    /// </summary>
    public class WorkLogEventArgs : EventArgs
    {
        /// <summary>
        /// 工作平台Id
        /// </summary>
        public string EngineId { get; set; }

        /// <summary>
        /// 工作平台名称
        /// </summary>
        public string EngineName { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Exception carried with a log entry. It is passed to the logger together with the
        /// message.
        /// </summary>
        public Exception Error { get; set; }
    }

    /// <summary>
    /// 工作事件传递参数
    /// </summary>
    public class WorkProgressEventArgs : WorkLogEventArgs
    {
        /// <summary>
        /// 进度
        /// </summary>
        public double Percent { get; set; }

        /// <summary>
        /// 当前数量
        /// </summary>
        public int Current { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public TimeSpan Remain { get; set; }
    }
}
