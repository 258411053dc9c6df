using System.Drawing;
using System.Threading;

namespace RankTracker.Core.Engine
{
    /// <summary>
    /// 搜索引擎
    /// </summary>
    public interface IEngine
    {
        /// <summary>
        /// 引擎编号，保存设置和排名时以它为键
        /// </summary>
        string EngineId { get; }

        string EngineName { get; }

        /// <summary>
        /// 引擎所属地区，引擎列表按它分组
        /// </summary>
        string Area { get; }

        Image SmallIcon { get; }

        Image Icon { get; }

        IConfig Config { get; }

        /// <summary>
        /// 从 JSON 字符串载入设置
        /// </summary>
        void SetConfig(string config);

        /// <summary>
        /// 设置的 JSON 字符串
        /// </summary>
        string GetConfig();

        /// <summary>
        /// 新建编辑该引擎设置的控件
        /// </summary>
        IConfigControl CreateControl();

        /// <summary>
        /// 查询一个关键词的排名。sleepBefore 为 true 时先按设置等待一段时间
        /// </summary>
        RankData[] GetRankInfos(string keyword, CancellationToken token, bool sleepBefore);
    }
}
