/*
 * Adds a Google time-range picker to the shared engine settings panel. The constructor fills the
 * combo box with TimeLimitValue items, each pairing a display name with the code stored in
 * GoogleConfig.TimeLimit. SetConfigCore selects the item whose code matches the config, and
 * UpdateConfigCore writes the selected code back.
 */
using System;
using System.Linq;
using X.CommLib.Office;
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine.Engines.Google
{
    public partial class GoogleControl : EngineControl
    {
        public GoogleControl()
        {
            this.InitializeComponent();
            // This must follow InitializeComponent, which creates the combo box being filled.
            this.InitTimeLimitControl();
        }

        private void InitTimeLimitControl()
        {
            // OfType<object> turns the typed array into object[], which is the form Items.AddRange
            // takes.
            var items = new[]
                {
                    new TimeLimitValue("所有",String.Empty), 
                    new TimeLimitValue("一年以内","y"), 
                    new TimeLimitValue("一月以内","m"),
                    new TimeLimitValue("一周以内","w"),
                    new TimeLimitValue("一小时以内","d")
                }.OfType<object>().ToArray();
            this.limitTimeComboBoxEdit.Properties.Items.AddRange(items);
            // The first item, "所有" with an empty code, is the default selection.
            this.limitTimeComboBoxEdit.SelectedItem = items[0];
        }

        protected override void SetConfigCore(IConfig config)
        {
            base.SetConfigCore(config);
            var googleConfig = config as GoogleConfig;
            // Configs of any other type are handled by the base class only.
            if (googleConfig == null) return;
            var ctrl = this.limitTimeComboBoxEdit;
            var googleTimeLimit = ctrl.Properties.Items.OfType<TimeLimitValue>().FirstOrDefault(timeValue => timeValue.Value.Same(googleConfig.TimeLimit, false));
            // When no item's code matches, the current selection is left unchanged.
            if (googleTimeLimit != null) ctrl.SelectedItem = googleTimeLimit;
        }

        protected override void UpdateConfigCore(IConfig config)
        {
            base.UpdateConfigCore(config);
            var googleConfig = config as GoogleConfig;
            if (googleConfig == null) return;
            var ctrl = this.limitTimeComboBoxEdit;
            var googleTimeLimit = ctrl.SelectedItem as TimeLimitValue;
            // With nothing selected, the time limit is stored as an empty string.
            googleConfig.TimeLimit = googleTimeLimit == null?String.Empty : googleTimeLimit.Value;
        }

        private class TimeLimitValue
        {
            public TimeLimitValue(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; set; }
            public string Value { get; set; }

            public override string ToString()
            {
                // The combo box shows each item's ToString, so users see Name rather than the
                // code.
                return this.Name;
            }
        }
    }
}
