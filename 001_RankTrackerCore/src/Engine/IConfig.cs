namespace RankTracker.Core.Engine
{
    /// <summary>
    /// 引擎设置
    /// </summary>
    public interface IConfig
    {
        /// <summary>
        /// 是否把结果中的跳转链接解码为原始链接
        /// </summary>
        bool DecodeJumpUrl { get; set; }

        /// <summary>
        /// 最多查询的页数
        /// </summary>
        int MaxPage { get; set; }

        /// <summary>
        /// 两个关键词之间最少等待的秒数
        /// </summary>
        double MinSleepTime { get; set; }

        /// <summary>
        /// 两个关键词之间最多等待的秒数
        /// </summary>
        double MaxSleepTime { get; set; }

        /// <summary>
        /// 设置的说明文字，向导的汇总页显示
        /// </summary>
        string Description { get; }
    }
}
