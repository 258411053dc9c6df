using System;
using System.Diagnostics;
using X.CommLib.Logs;

namespace X.CommLib.Consoles
{
    /// <summary>
    /// 控制台命令：显示菜单名，执行命令，并把日志与错误输出到控制台
    /// </summary>
    public abstract class ConsoleCommand : NormalLogginger
    {
        /// <summary>
        /// 菜单名称
        /// </summary>
        public abstract string MenuName { get; }

        /// <summary>
        /// 执行命令
        /// </summary>
        protected abstract void RunCommand();

        /// <summary>
        /// 执行命令：日志写到控制台，错误显示后结束
        /// </summary>
        protected static void RunCommand(ConsoleCommand command)
        {
            // Subscribe before RunCommand so that every message it logs reaches the console.
            command.OnLogginEvent += (sender, args) => WriteMessageLine(args);
            WriteMessageLine(command.MenuName);
            WriteLines(1);
            // Exceptions are printed and swallowed here, so the caller returns normally even after
            // a failed command.
            try
            {
                command.RunCommand();
            }
            catch (Exception exp)
            {
                ShowErrorMessage(exp.Message, exp);
            }
        }

        /// <summary>
        /// 创建控制台程序的启动信息：不显示窗口，重定向标准输出
        /// </summary>
        public static ProcessStartInfo CreateConsoleAppStartInfo(string fileName, string arguments, string workingDirectory)
        {
            // RedirectStandardOutput requires UseShellExecute to be false. The caller must read
            // StandardOutput, or the child can block once the pipe buffer fills.
            return new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                WorkingDirectory = workingDirectory,
            };
        }

        /// <summary>
        /// 显示错误消息
        /// </summary>
        public static void ShowErrorMessage(string message, Exception error = null)
        {
            // The current color is saved so that only the error text is shown in red.
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(message);
            if (error != null)
            {
                Console.WriteLine(error);
            }
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// 输出一行消息
        /// </summary>
        public static void WriteMessageLine(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// 输出空行
        /// </summary>
        public static void WriteLines(int count)
        {
            // A count of zero or less writes nothing.
            for (var i = 0; i < count; i++)
            {
                Console.WriteLine();
            }
        }

        /// <summary>
        /// 显示提示并等待按键
        /// </summary>
        public static void WaiteAnyKey(string message)
        {
            Console.WriteLine(message);
            // Passing true keeps the pressed key from being echoed to the console.
            Console.ReadKey(true);
        }
    }
}
