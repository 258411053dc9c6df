/*
 * Loads an SmConfig's DecodeJumpUrl flag into a check box in SetConfigCore and writes the check
 * state back in UpdateConfigCore, each after the base class handles shared settings.
 */
using System.Windows.Forms;
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines.SM
{
    public partial class SmControl : EngineControl
    {
        public SmControl()
        {
            InitializeComponent();
        }

        protected override void SetConfigCore(IConfig config)
        {
            base.SetConfigCore(config);

            var c = config as SmConfig;
            // A config of another type still gets the base settings, but the check box keeps its
            // current state.
            if (c == null)
            {
                return;
            }

            this.decodeJumpUrlCheckEdit.Checked = c.DecodeJumpUrl;
        }

        protected override void UpdateConfigCore(IConfig config)
        {
            base.UpdateConfigCore(config);

            var c = config as SmConfig;
            // Any other config type gets only the base updates and no DecodeJumpUrl value.
            if (c == null)
            {
                return;
            }

            c.DecodeJumpUrl = this.decodeJumpUrlCheckEdit.Checked;
        }
    }
}
