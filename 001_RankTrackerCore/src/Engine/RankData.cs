using System;

namespace RankTracker.Core.Engine
{
    /// <summary>
    /// 保存到排名历史的一条排名，由 RankInfo 映射而来并加上引擎
    /// </summary>
    public class RankData
    {
        /// <summary>
        /// Key for saved rankings, matching IEngine.EngineId.
        /// </summary>
        public string EngineId { get; set; }

        public string EngineName { get; set; }

        public string Keyword { get; set; }

        public int Rank { get; set; }

        public int Page { get; set; }

        public int PageRank { get; set; }

        public string Host { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public DateTime Date { get; set; }
    }
}
