using System;

namespace X.CommLib.AdvInstTools
{
    /// <summary>
    /// AdvInstaller 命令执行失败
    /// </summary>
    public class BuildFaildException : ApplicationException
    {
        /// <summary>
        /// The message carries the command line and its output through BuildResult.ToString.
        /// </summary>
        public BuildFaildException(string message, BuildResult result)
            : base(string.Format("{0}\r\n{1}", message, result))
        {
            Result = result;
        }

        /// <summary>
        /// 命令的运行结果
        /// </summary>
        public BuildResult Result { get; private set; }
    }
}
