using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RankTracker.Core.Engine;

namespace RankTracker.Ui.Engine
{
    /// <summary>
    /// 引擎设置控件，显示引擎的图标和通用的搜索设置；引擎自己的设置由子类加上
    /// </summary>
    public class EngineControl : XtraUserControl, IConfigControl
    {
        private PictureBox logoPictureBox;
        private LabelControl maxPageLabelControl;
        private NumericUpDown maxPageNumericUpDown;
        private LabelControl sleepTimeLabelControl;
        private NumericUpDown minSleepTimeNumericUpDown;
        private LabelControl toLabelControl;
        private NumericUpDown maxSleepTimeNumericUpDown;

        public EngineControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 引擎图标
        /// </summary>
        public Image Logo
        {
            get { return this.logoPictureBox.Image; }
            set { this.logoPictureBox.Image = value; }
        }

        /// <summary>
        /// 显示配置
        /// </summary>
        public void SetConfig(IConfig config)
        {
            SetConfigCore(config);
        }

        /// <summary>
        /// 把控件中的设置写回配置
        /// </summary>
        public void UpdateConfig(IConfig config)
        {
            UpdateConfigCore(config);
        }

        /// <summary>
        /// Subclasses override this and the update method to add their own settings on top of the
        /// common ones.
        /// </summary>
        protected virtual void SetConfigCore(IConfig config)
        {
            // Configs not derived from Config are ignored, leaving the controls at their defaults.
            var c = config as Config;
            if (c == null)
            {
                return;
            }
            // NumericUpDown throws when a value is outside its range, so MaxPage must be 1 to 100
            // and the wait times 0 to 600.
            this.maxPageNumericUpDown.Value = c.MaxPage;
            this.minSleepTimeNumericUpDown.Value = (decimal)c.MinSleepTime;
            this.maxSleepTimeNumericUpDown.Value = (decimal)c.MaxSleepTime;
        }

        protected virtual void UpdateConfigCore(IConfig config)
        {
            var c = config as Config;
            if (c == null)
            {
                return;
            }
            c.MaxPage = (int)this.maxPageNumericUpDown.Value;
            c.MinSleepTime = (double)this.minSleepTimeNumericUpDown.Value;
            c.MaxSleepTime = (double)this.maxSleepTimeNumericUpDown.Value;
        }

        private void InitializeComponent()
        {
            this.logoPictureBox = new PictureBox();
            this.maxPageLabelControl = new LabelControl();
            this.maxPageNumericUpDown = new NumericUpDown();
            this.sleepTimeLabelControl = new LabelControl();
            this.minSleepTimeNumericUpDown = new NumericUpDown();
            this.toLabelControl = new LabelControl();
            this.maxSleepTimeNumericUpDown = new NumericUpDown();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Location = new Point(27, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(220, 60);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabStop = false;
            // 
            // maxPageLabelControl
            // 
            this.maxPageLabelControl.Location = new Point(27, 87);
            this.maxPageLabelControl.Name = "maxPageLabelControl";
            this.maxPageLabelControl.Text = "最多查询页数：";
            // 
            // maxPageNumericUpDown
            // 
            this.maxPageNumericUpDown.Location = new Point(140, 84);
            this.maxPageNumericUpDown.Minimum = 1;
            this.maxPageNumericUpDown.Maximum = 100;
            this.maxPageNumericUpDown.Name = "maxPageNumericUpDown";
            this.maxPageNumericUpDown.Size = new Size(60, 23);
            this.maxPageNumericUpDown.TabIndex = 10;
            // 
            // sleepTimeLabelControl
            // 
            this.sleepTimeLabelControl.Location = new Point(27, 121);
            this.sleepTimeLabelControl.Name = "sleepTimeLabelControl";
            this.sleepTimeLabelControl.Text = "关键词间隔（秒）：";
            // 
            // minSleepTimeNumericUpDown
            // 
            this.minSleepTimeNumericUpDown.Location = new Point(140, 118);
            this.minSleepTimeNumericUpDown.Maximum = 600;
            this.minSleepTimeNumericUpDown.Name = "minSleepTimeNumericUpDown";
            this.minSleepTimeNumericUpDown.Size = new Size(60, 23);
            this.minSleepTimeNumericUpDown.TabIndex = 11;
            // 
            // toLabelControl
            // 
            this.toLabelControl.Location = new Point(207, 121);
            this.toLabelControl.Name = "toLabelControl";
            this.toLabelControl.Text = "至";
            // 
            // maxSleepTimeNumericUpDown
            // 
            this.maxSleepTimeNumericUpDown.Location = new Point(228, 118);
            this.maxSleepTimeNumericUpDown.Maximum = 600;
            this.maxSleepTimeNumericUpDown.Name = "maxSleepTimeNumericUpDown";
            this.maxSleepTimeNumericUpDown.Size = new Size(60, 23);
            this.maxSleepTimeNumericUpDown.TabIndex = 12;
            // 
            // EngineControl
            // 
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.maxPageLabelControl);
            this.Controls.Add(this.maxPageNumericUpDown);
            this.Controls.Add(this.sleepTimeLabelControl);
            this.Controls.Add(this.minSleepTimeNumericUpDown);
            this.Controls.Add(this.toLabelControl);
            this.Controls.Add(this.maxSleepTimeNumericUpDown);
            this.Name = "EngineControl";
            this.Size = new Size(320, 280);
            this.ResumeLayout(false);
        }
    }
}
