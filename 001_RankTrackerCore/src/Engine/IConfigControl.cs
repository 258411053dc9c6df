using System.Drawing;

namespace RankTracker.Core.Engine
{
    /// <summary>
    /// 编辑引擎设置的控件
    /// </summary>
    public interface IConfigControl
    {
        /// <summary>
        /// 控件上显示的引擎图标
        /// </summary>
        Image Logo { get; set; }

        /// <summary>
        /// 把设置显示到控件上
        /// </summary>
        void SetConfig(IConfig config);

        /// <summary>
        /// 把控件上的值写回设置
        /// </summary>
        void UpdateConfig(IConfig config);
    }
}
