using System.Collections.Generic;
using System.Linq;
using RankTracker.Core.Searcher;
using Xunit;

namespace Tests.Core
{
    public class RankSearcherRuleTests
    {
        /// <summary>Test-only searcher: each page's hits come from a queue, no request is made.</summary>
        private class QueueSearcher : RankSearcher
        {
            public readonly Queue<RankInfo[]> Pages = new Queue<RankInfo[]>();

            protected override string BuildSearchUrl(string keyword) { return "http://search.example.com/?p=1"; }
            protected override string GetNextWebContent(ref string curUrl, string refere = "") { return string.Empty; }
            protected override RankInfo[] ParseRankInfos(string webContent, string curUrl) { return this.Pages.Dequeue(); }
            /// <summary>
            /// Gives no next address once the queue is empty, so the walk ends after the last
            /// queued page.
            /// </summary>
            protected override string ParseNextUrl(string webContent, string curUrl) { return this.Pages.Count > 0 ? "http://search.example.com/?next" : null; }
        }

        [Fact]
        public void UpdateRankInfosNumbersOnlyWhatParsersLeftUnset()
        {
            var searcher = new QueueSearcher { Keyword = "toys" };
            searcher.Pages.Enqueue(new[] { new RankInfo { Url = "http://a.example.com/" }, new RankInfo(), new RankInfo() });
            // One parsed rank keeps the whole page from renumbering; parsed ranks are offset too.
            searcher.Pages.Enqueue(new[] { new RankInfo { Rank = 2 }, new RankInfo() });
            searcher.Pages.Enqueue(new RankInfo[0]);
            searcher.Pages.Enqueue(new[] { new RankInfo { Host = "given.example.com", Url = "http://b.example.com/" } });

            var pages = new List<RankInfo[]>();
            while (searcher.MoveNext())
                pages.Add(searcher.Current);

            // Page 2 comes after 3 hits, so its parsed 2 becomes 5, and its unset rank stays 0 and
            // becomes 3. Page 4 comes after 5 hits, so its hit is 1 + 5 = 6.
            Assert.Equal(new[] { 1, 2, 3, 5, 3, 6 }, pages.SelectMany(p => p).Select(i => i.Rank));
            Assert.Equal(new[] { 1, 2 }, pages[1].Select(i => i.PageRank));
            // The empty third page still counts, so the last hit is on page 4.
            Assert.Equal(new[] { 4 }, pages[3].Select(i => i.Page));
            Assert.Equal("a.example.com", pages[0][0].Host);
            Assert.Equal("given.example.com", pages[3][0].Host);
            // After the walk ends, Current is empty rather than the last page.
            Assert.Empty(searcher.Current);
        }
    }
}
