using System;
using System.Diagnostics;
using X.CommLib.Consoles;

namespace X.CommLib.VisualStudioTools
{
    /// <summary>
    /// 调用 MSBuild 编译工程（本机的 MSBuild 为 dotnet msbuild）
    /// </summary>
    public static class MsBuilder
    {
        /// <summary>
        /// 重新编译工程，编译失败时抛出包含编译输出的异常
        /// </summary>
        /// <param name="projectFile">工程文件</param>
        /// <param name="platform">编译平台</param>
        /// <param name="configuration">编译配置，如 Release</param>
        public static void BuildProject(string projectFile, string platform, string configuration)
        {
            // Rebuild recompiles everything; -restore fetches packages first; -v:m keeps the
            // output, and the exception message, short.
            var arguments = $"msbuild \"{projectFile}\" -restore -t:Rebuild -nologo -v:m -p:Configuration={configuration} -p:Platform={platform}";
            var startInfo = ConsoleCommand.CreateConsoleAppStartInfo("dotnet", arguments, System.IO.Path.GetDirectoryName(projectFile));
            using var process = Process.Start(startInfo);
            if (process == null)
            {
                throw new NotSupportedException("启动 MSBuild 失败");
            }
            // Output is read to the end before WaitForExit; waiting first could block once the
            // output pipe buffer fills.
            var message = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // A non-zero exit code means the build failed; the captured output carries the errors.
            if (process.ExitCode != 0)
            {
                throw new ApplicationException("编译失败；" + message);
            }
        }
    }
}
