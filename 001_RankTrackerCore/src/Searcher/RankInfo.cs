/*
 * Holds one search result. A searcher's parser sets Title, Url and optionally Host, and
 * RankSearcher then fills the rank fields, Keyword and Date.
 */
using System;

namespace RankTracker.Core.Searcher
{
    public class RankInfo
    {
        public int Rank { get; set; }

        public int Page { get; set; }

        public int PageRank { get; set; }

        public string Keyword { get; set; }

        public string Title { get; set; }

        public string Host { get; set; }

        public string Url { get; set; }

        public DateTime Date { get; set; }

        public override string ToString()
        {
            return string.Format("{0} # {1} # {2} # {3}", this.Rank, this.Host, this.Title, this.Url);
        }
    }
}
