namespace RankTracker.Ui.Engine.Engines.MBaiDu
{
    public class MBaiDuConfig : Config
    {
        public MBaiDuConfig()
        {
            // New configs start with jump-URL decoding on, as BaiDuConfig does.
            DecodeJumpUrl = true;
        }

        /// <summary>
        /// 对WAP页面搜索
        /// </summary>
        public bool SearchWapPage { get; set; }
    }
}
