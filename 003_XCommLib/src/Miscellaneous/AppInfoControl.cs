using System;
using System.Windows.Forms;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 程序信息控件
    /// </summary>
    internal partial class AppInfoControl : UserControl
    {
        private readonly ProductAppInfo _appInfo;

        public AppInfoControl(ProductAppInfo appInfo = null)
        {
            _appInfo = appInfo;

            InitializeComponent();
        }

        /// <summary>
        /// Runs on Load, after InitializeComponent has created the labels; a null info object
        /// blanks every label, including the designer's placeholder text.
        /// </summary>
        private void AppInfoControl_Load(object sender, EventArgs e)
        {
            nameLabel.Text = _appInfo == null ? string.Empty : _appInfo.AssemblyTitle;
            verLabel.Text = _appInfo == null ? string.Empty : _appInfo.ProductVersion;
            companyLabel.Text = _appInfo == null ? string.Empty : _appInfo.AssemblyCompany;
            copyrightLabel.Text = _appInfo == null ? string.Empty : _appInfo.AssemblyCopyright;
            descriptionLabel.Text = _appInfo == null ? string.Empty : _appInfo.AssemblyDescription;
        }
    }
}
