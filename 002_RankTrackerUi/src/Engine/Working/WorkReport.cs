/*
 * Holds one engine's run summary and formats it as a multi-line text block for display or console
 * output.
 */
#region

using System;
using System.Text;

#endregion

namespace RankTracker.Ui.Engine.Working
{
    /// <summary>
    /// 工作报告
    /// </summary>
    public class WorkReport
    {
        /// <summary>
        /// 搜索引擎
        /// </summary>
        public string EngineName { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 要查询的关键词数量
        /// </summary>
        public int KeywordCount { get; set; }

        /// <summary>
        /// 成功查询的关键词数量
        /// </summary>
        public int KeywordSuccessful { get; set; }

        /// <summary>
        /// 查询失败的关键词数量
        /// </summary>
        public int KeywordFailed { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishedTime { get; set; }

        /// <summary>
        /// 最后一条信息
        /// </summary>
        public string Message { get; set; }

        #region Methods

        /// <summary>
        /// Builds one line per field, indented under the engine name, with the last message on the
        /// final line.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(EngineName);
            sb.AppendLine(string.Format("  开始时间： {0}", StartTime));
            sb.AppendLine(string.Format("  结束时间： {0}", FinishedTime));
            // Elapsed time is the difference of the two stored times. A start of 10:00:00 and a
            // finish of 10:05:30 give 00:05:30.
            sb.AppendLine(string.Format("  工作耗时： {0}", FinishedTime - StartTime));
            sb.AppendLine(string.Format("  关键词总数： {0}", KeywordCount));
            // Processed count is successes plus failures, shown apart from KeywordCount. For
            // example, 8 successful and 2 failed give 10, and that total may differ from the
            // keyword total.
            sb.AppendLine(string.Format("  共处理关键词： {0}", KeywordSuccessful + KeywordFailed));
            sb.AppendLine(string.Format("  关键词处理完成： {0}", KeywordSuccessful));
            sb.AppendLine(string.Format("  关键词处理未完成： {0}", KeywordFailed));
            sb.AppendLine(string.Format("  {0}", Message));
            return sb.ToString();
        }

        #endregion
    }
}
