/*
 * Binds one flag, DecodeJumpUrl of an MBaiDuPlusConfig, to a single check box: SetConfigCore loads
 * the flag into the box and UpdateConfigCore writes the box state back, both after the base class
 * runs.
 */
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines.MBaiDuPlus
{
    public partial class MBaiDuPlusControl : EngineControl
    {
        public MBaiDuPlusControl()
        {
            InitializeComponent();
        }

        protected override void SetConfigCore(IConfig config)
        {
            base.SetConfigCore(config);

            var baiDuConfig = config as MBaiDuPlusConfig;

            if (baiDuConfig == null)
                return;

            decodeJumpUrlCheckEdit.Checked = baiDuConfig.DecodeJumpUrl;
        }

        protected override void UpdateConfigCore(IConfig config)
        {
            base.UpdateConfigCore(config);

            var baiDuConfig = config as MBaiDuPlusConfig;

            // Any other config type keeps its DecodeJumpUrl and gets only the base class changes.
            if (baiDuConfig == null)
                return;

            baiDuConfig.DecodeJumpUrl = decodeJumpUrlCheckEdit.Checked;
        }


    }
}
