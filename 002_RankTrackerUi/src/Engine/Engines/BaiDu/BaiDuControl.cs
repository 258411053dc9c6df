/*
 * Binds two options of a BaiDuConfig to this control's check boxes: SetConfigCore loads the
 * config's values into them, and UpdateConfigCore writes the check box states back into the
 * config, each after the base class has handled its shared settings.
 */
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines.BaiDu
{
    public partial class BaiDuControl : EngineControl
    {
        public BaiDuControl()
        {
            InitializeComponent();
        }

        protected override void SetConfigCore(IConfig config)
        {
            base.SetConfigCore(config);

            var baiDuConfig = config as BaiDuConfig;

            // If the config is not a BaiDuConfig, only the base class settings apply and both
            // check boxes keep their current state.
            if (baiDuConfig == null)
                return;

            decodeJumpUrlCheckEdit.Checked = baiDuConfig.DecodeJumpUrl;
            Pre50PageCheckEdit.Checked = baiDuConfig.Pre50Page;

        }

        protected override void UpdateConfigCore(IConfig config)
        {
            base.UpdateConfigCore(config);

            var baiDuConfig = config as BaiDuConfig;

            if (baiDuConfig == null)
                return;

            baiDuConfig.DecodeJumpUrl = decodeJumpUrlCheckEdit.Checked;
            baiDuConfig.Pre50Page = Pre50PageCheckEdit.Checked;
        }

    }
}
