/*
 * Binds the jump-link decoding and wap-page search flags of an MBaiDuConfig to two check boxes:
 * SetConfigCore fills the boxes from the config, and UpdateConfigCore copies their checked states
 * back, each after the base class has handled the shared settings.
 */
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines.MBaiDu
{
    public partial class MBaiDuControl : EngineControl
    {
        public MBaiDuControl()
        {
            InitializeComponent();
        }

        protected override void SetConfigCore(IConfig config)
        {
            base.SetConfigCore(config);

            var baiDuConfig = config as MBaiDuConfig;

            // If the config is not an MBaiDuConfig, both check boxes are left unchanged.
            if (baiDuConfig == null)
                return;

            decodeJumpUrlCheckEdit.Checked = baiDuConfig.DecodeJumpUrl;
            searchwapCheckEdit.Checked = baiDuConfig.SearchWapPage;

        }

        protected override void UpdateConfigCore(IConfig config)
        {
            base.UpdateConfigCore(config);

            var baiDuConfig = config as MBaiDuConfig;

            // A config of another type gets only the base class updates.
            if (baiDuConfig == null)
                return;

            baiDuConfig.DecodeJumpUrl = decodeJumpUrlCheckEdit.Checked;
            baiDuConfig.SearchWapPage = searchwapCheckEdit.Checked;
        }

    }
}
