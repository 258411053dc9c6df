using System.Collections.Generic;
using System.Threading;
using RankTracker.Core.Engine;
using RankTracker.Core.Searcher;
using X.CommLib.Threader;

namespace RankTracker.Ui.Engine
{
    public partial class WorkEngineImpl<TSearcher, TConfig, TConfigControl>
    {
        /// <summary>
        /// 搜索一个关键词：按配置翻页，每页解码跳转链接，转换为排名数据
        /// </summary>
        public override RankData[] GetRankInfos(string keyword, CancellationToken token, bool sleepBefore)
        {
            var config = this.Config;
            if (sleepBefore)
            {
                SleepTime(config.MinSleepTime, config.MaxSleepTime, token);
            }
            var searcher = CreateSearcher(keyword, config);
            LoggingEventHandler forwardLog = (sender, e) => PostLoggingMessage(sender, e);
            searcher.OnLogginEvent += forwardLog;
            try
            {
                var rankInfos = new List<RankInfo>();
                // CurrentPage is checked before MoveNext, so fetching stops once CurrentPage
                // reaches MaxPage and no extra page is requested.
                while (searcher.CurrentPage < config.MaxPage && searcher.MoveNext())
                {
                    // Checked after each fetch, so the page just fetched is dropped and the search
                    // ends with OperationCanceledException.
                    token.ThrowIfCancellationRequested();
                    var pageInfos = searcher.Current;
                    UpdateRankDataPrePage(searcher, pageInfos, config, searcher.CurrentPage);
                    rankInfos.AddRange(pageInfos);
                }
                return UpdateRankData(rankInfos, config);
            }
            finally
            {
                // Runs even when cancellation throws, so the searcher never forwards logs after
                // this call.
                searcher.OnLogginEvent -= forwardLog;
            }
        }
    }
}
