using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine
{
    /// <summary>
    /// 引擎的通用搜索设置
    /// </summary>
    public class Config : IConfig
    {
        /// <summary>
        /// Defaults for a new config: five pages, and 2 to 5 seconds between keywords.
        /// </summary>
        public Config()
        {
            MaxPage = 5;
            MinSleepTime = 2;
            MaxSleepTime = 5;
        }

        /// <summary>
        /// 是否解码结果中的跳转链接
        /// </summary>
        public bool DecodeJumpUrl { get; set; }

        /// <summary>
        /// 每个关键词最多查询的页数
        /// </summary>
        public int MaxPage { get; set; }

        /// <summary>
        /// 两个关键词之间最少等待的秒数
        /// </summary>
        public double MinSleepTime { get; set; }

        /// <summary>
        /// 两个关键词之间最多等待的秒数
        /// </summary>
        public double MaxSleepTime { get; set; }

        /// <summary>
        /// 设置的说明，显示在向导的汇总页
        /// </summary>
        public string Description
        {
            get
            {
                // With the defaults this gives "最多查询5页，关键词间隔2-5秒".
                var text = string.Format("最多查询{0}页，关键词间隔{1}-{2}秒", MaxPage, MinSleepTime, MaxSleepTime);
                return DecodeJumpUrl ? text + "，解码跳转链接" : text;
            }
        }
    }
}
