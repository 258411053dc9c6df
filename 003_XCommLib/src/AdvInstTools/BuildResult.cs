namespace X.CommLib.AdvInstTools
{
    /// <summary>
    /// AdvInstaller 命令行的运行结果
    /// </summary>
    public class BuildResult
    {
        /// <summary>
        /// 命令行程序路径
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 项目配置文件路径
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// 命令行参数
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// 命令行输出
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 是否有输出
        /// </summary>
        public bool HasDescription
        {
            get { return !string.IsNullOrWhiteSpace(Description); }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}\r\n{2}", FileName, Arguments, Description);
        }
    }
}
