using System.Collections.Generic;
using X.CommLib.Threader;

namespace RankTracker.Core.Searcher
{
    /// <summary>
    /// 排名搜索器：每次 MoveNext 取得一页搜索结果
    /// </summary>
    public interface IRankSearcher : IEnumerable<RankInfo[]>, IEnumerator<RankInfo[]>
    {
        /// <summary>
        /// 搜索关键词
        /// </summary>
        string Keyword { get; set; }

        string Useragent { get; set; }

        /// <summary>
        /// 在各页请求之间传递的 cookie
        /// </summary>
        string Cookies { get; set; }

        /// <summary>
        /// 当前页码，从 1 开始
        /// </summary>
        int CurrentPage { get; set; }

        string CurrentUrl { get; set; }

        /// <summary>
        /// 下一页地址，为空时搜索结束
        /// </summary>
        string NextUrl { get; set; }

        /// <summary>
        /// 把搜索引擎的跳转链接还原为原始链接
        /// </summary>
        string GetOriginUrl(string url);

        event LoggingEventHandler OnLogginEvent;
    }
}
