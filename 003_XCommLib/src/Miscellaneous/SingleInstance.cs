/*
 * Helps an application detect another running copy of itself in three independent ways: a named
 * mutex, a flag file under the common application data folder, and a scan of processes running the
 * same executable. A running instance found by the scan can be restored and brought to the front.
 * The mutex stays in a static field between CreateMutex and ReleaseMutex. The flag file is created
 * by InitRunFlag and has to be removed by DisposeRunFlag on exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    ///     应用程序单一性检测
    /// </summary>
    public static class SingleInstance
    {
        private const int SW_SHOWNORMAL = 1;
        /// <summary>
        /// Keeps the mutex referenced, and its initial ownership held, until ReleaseMutex closes
        /// it.
        /// </summary>
        private static Mutex mutex;
        private static string runFlagFullname;

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        public static string RunFlag
        {
            get
            {
                if (runFlagFullname == null)
                {
                    // 保证不同应用程序的唯一性
                    string fileName = Assembly.GetEntryAssembly().FullName;
                    string rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    runFlagFullname = Path.Combine(rootFolder, fileName);
                }
                return runFlagFullname;
            }
            set { runFlagFullname = value; }
        }

        /// <summary>
        ///     创建互斥对象，如果对象已存在，则返回false
        /// </summary>
        /// <returns>是否已创建</returns>
        public static bool CreateMutex()
        {
            // The entry assembly's full name, version included, is the default mutex name, so
            // different versions of one program use different mutexes.
            return CreateMutex(Assembly.GetEntryAssembly().FullName);
        }

        /// <summary>
        ///     创建互斥对象，如果对象已存在，则返回false
        /// </summary>
        /// <returns>是否已创建</returns>
        public static bool CreateMutex(string name)
        {
            bool createdNew;
            // The mutex is requested as initially owned; createdNew is false when a mutex of that
            // name already exists, such as one held by another instance.
            mutex = new Mutex(true, name, out createdNew);
            return createdNew;
        }

        /// <summary>
        ///     释放运行标志
        /// </summary>
        public static void DisposeRunFlag()
        {
            // 如果不删除程序退出后再次启动会认为多个实例
            if (File.Exists(RunFlag))
            {
                File.Delete(RunFlag);
            }
        }

        /// <summary>
        ///     获取正在运行的实例，没有运行的实例时返回null;
        /// </summary>
        public static Process GetRunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            string currentFileName = current.MainModule.FileName;

            // Another process with the same name counts as the running instance only when it runs
            // the same file.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            //遍历与当前进程名称相同的进程列表
            foreach (Process process in processes)
            {
                //如果实例已经存在则忽略当前进程
                if (process.Id != current.Id && string.Equals(process.MainModule.FileName, currentFileName, StringComparison.OrdinalIgnoreCase))
                {
                    // The first match is returned.
                    return process;
                }
            }

            return null;
        }

        /// <summary>
        ///     处理运行中的实例
        /// </summary>
        /// <param name="instance"></param>
        public static bool HandleRunningInstance(Process instance)
        {
            return SetWindowTop(instance.MainWindowHandle);
        }

        /// <summary>
        ///     处理运行中的实例
        /// </summary>
        public static bool HandleRunningInstance()
        {
            Process instance = GetRunningInstance();
            if (instance == null)
            {
                return false;
            }

            // The result of restoring the window is ignored; true only means that another instance
            // was found.
            HandleRunningInstance(instance);
            return true;
        }

        /// <summary>
        ///     初始化运行标志
        /// </summary>
        /// <returns>之前是否初始化</returns>
        public static bool InitRunFlag()
        {
            // A false result means the flag file already existed; otherwise an empty file is
            // created and closed at once.
            if (File.Exists(RunFlag))
            {
                return false;
            }

            using (new FileStream(RunFlag, FileMode.Create))
            {
            }

            return true;
        }

        /// <summary>
        ///     当前进程运行于vshot模式
        /// </summary>
        /// <returns></returns>
        public static bool IsVsHostMode()
        {
            var process = Process.GetCurrentProcess();
            if (string.IsNullOrEmpty(process.ProcessName))
            {
                return false;
            }

            string ext = Path.GetExtension(process.ProcessName);
            // ProcessName carries no ".exe", so a host process named "App.vshost" has the
            // extension ".vshost" and yields true, while "App" yields false.
            return !string.IsNullOrEmpty(ext) && ext.EndsWith(".vshost", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     释放互斥对象
        /// </summary>
        public static void ReleaseMutex()
        {
            if (mutex != null)
            {
                // Only the handle is closed; the field keeps the closed object.
                mutex.Close();
            }
        }

        public static bool SetWindowTop(IntPtr hWnd)
        {
            // The window is first restored to its normal state asynchronously, then focused; the
            // result of SetForegroundWindow is passed back.
            ShowWindowAsync(hWnd, SW_SHOWNORMAL);
            return SetForegroundWindow(hWnd);
        }

        public static bool SetWindowTop(Form form)
        {
            return SetWindowTop(form.Handle);
        }
    }
}
