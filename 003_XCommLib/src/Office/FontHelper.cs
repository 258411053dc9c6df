/*
 * Checks whether a font is installed, and installs fonts on Windows from a single file or a zip
 * archive. A zip is extracted to a random temp folder. If the archive carries FONTINST.EXE, that
 * program does the install. Otherwise each .ttf found is copied into the Windows Fonts folder and
 * a font-change message is broadcast. Per-file failures on the copy route are logged through the
 * inherited PostLoggingMessage and do not stop the other files. LoadFontFile only loads a font
 * privately for this process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using Ionic.Zip;
using IWshRuntimeLibrary;
using File = System.IO.File;
using X.CommLib.Logs;

using System.Drawing.Text;
using X.CommLib.Properties;

namespace X.CommLib.Office
{
    /// <summary>
    /// 字体管理
    /// </summary>
    public class FontHelper : NormalLogginger
    {
        /// <summary>
        /// Win32 call that adds the font resources of a file to the system font table.
        /// SendFontChangeMessage ignores its return value.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern int AddFontResource(string lpszFilename);

        /// <summary>
        /// Used with HWND_BROADCAST to send WM_FONTCHANGE to every top-level window after a font is
        /// added.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// 判断字体是否已经安装
        /// </summary>
        /// <param name="fontFamily"></param>
        /// <returns></returns>
        public bool FontIsInstalled(FontFamily fontFamily)
        { 
            return FontIsInstalled(fontFamily.Name);
        }

        public bool FontIsInstalled(String name)
        {
            var fonts = new System.Drawing.Text.InstalledFontCollection();
            // Builds a fresh InstalledFontCollection on each call and compares family names with a
            // case-insensitive ordinal comparison, so "arial" matches "Arial". Partial names never
            // match.
            return Array.Exists(fonts.Families,
                family => string.Compare(name, family.Name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// 可以安装微软的字体程序（字体在Fonts目录下，缺少fontinst.inf信息）FONTINST.EXE，使用其进行安装
        /// </summary>
        /// <param name="zipPath"></param>
        public void InstallZipFont(string zipPath)
        {
            //临时目录
            string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Extracts the whole archive into a folder with a random name under the temp path, so
            // separate calls do not share extracted files.
            using (ZipFile zip = new ZipFile(zipPath))
            {
                zip.ExtractAll(tempFolder);
            }
            if (!Directory.Exists(tempFolder))
            {
                throw new FileNotFoundException(Resources.FontHelper_InstallZipFont_FontDirectoryDoesNotExist, tempFolder);
            }

            // The installer route is chosen only when FONTINST.EXE sits directly in the extracted
            // root. A copy in a subfolder is not looked for, and the recursive .ttf search runs
            // instead.
            string installer = Path.Combine(tempFolder, @"FONTINST.EXE");
            if (File.Exists(installer))
            {
                //字体无fontinst.inf安装文件
                InstallMsFont(installer);
            }
            else
            {
                //标准字体，有安装文件
                InstallFont(tempFolder);
            }
            // Reached only when the install route returns normally. An exception from
            // InstallMsFont, or from the file search, leaves the temp folder on disk.
            Directory.Delete(tempFolder, true);
        }

        /// <summary>
        /// (试探方法)安装指定的目录所有字体文件（*.ttf）
        /// 安装原理：把要安装的字体文件copy到c:\windows\fonts\目录下即为安装！
        /// </summary>
        /// <param name="folder"></param>
        private void InstallFont(String folder)
        {
            // Searches all subfolders but matches only the .ttf extension, so other font file
            // types in the archive are not installed.
            string[] fonts = Directory.GetFiles(folder, @"*.ttf", SearchOption.AllDirectories);
            InstallFonts(fonts);
        }


        /// <summary>
        /// 安装字体（保存文件在Font目录）
        /// </summary>
        /// <param name="filePath"></param>
        public void InstallFontFile(string filePath)
        {
            //得到字体名
            string fontName = Path.GetFileName(filePath);
            //把字体文件一copy到c:\windows\fonts\目录下
            CopyFontToFontsDirectory(filePath);
            //发送消息通知Windows字体库有改变
            SendFontChangeMessage(fontName);
        }

        /// <summary>
        /// 加载字体文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public FontFamily LoadFontFile(string filePath)
        {
            // The file joins a new private collection, so the font is usable by this process
            // without being installed. The first family in the file is returned.
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(filePath);
            return pfc.Families[0];
        }

        /// <summary>
        /// 移动字体文件到指定目录
        /// </summary>
        /// <param name="fontPath"></param>
        /// <returns></returns>
        private String CopyFontToFontsDirectory(string fontPath)
        {
            //得到fonts目录
            string dirFonts = GetFontDir();
            //得到字体名
            string fontName = Path.GetFileName(fontPath);
            // A path that ends in a directory separator has no file name, so there is nothing to
            // place in the Fonts folder.
            if (string.IsNullOrEmpty(fontName))
            {
                throw new ApplicationException(Resources.FontHelper_CopyFontToFontsDirectory_UnableGetFontName);
            }

            //新的字体文件全名
            string newFontPath = Path.Combine(dirFonts, fontName);

            //如果字体已经存在，就不移动。直接返回
            if (!File.Exists(newFontPath))
            {
                // The copy runs only when no file of that name exists yet, through the scripting
                // FileSystemObject COM component. An existing font with the same file name is
                // kept, and its path is returned unchanged.
                FileSystemObject fso = new FileSystemObjectClass();
                //把字体文件一copy到fonts 目录下
                fso.CopyFile(fontPath, newFontPath, true);
            }
            return newFontPath;
        }

        /// <summary>
        /// 得到FONTS目录
        /// </summary>
        /// <returns></returns>
        private string GetFontDir()
        {
            // Finds Windows through the windir environment variable rather than a fixed drive.
            // Throws if the variable is missing or the Fonts subfolder does not exist.
            string winPath = Environment.GetEnvironmentVariable("windir");
            if (string.IsNullOrEmpty(winPath))
            {
                throw new NotSupportedException(Resources.FontHelper_GetFontDir_CannotLocateWindowsDirectory);
            }
            string dirFonts = Path.Combine(winPath, "Fonts");
            //判断目录是否存在。
            if (!Directory.Exists(dirFonts))
            {
                throw new FileNotFoundException(Resources.FontHelper_GetFontDir_UnableToLocateFontDirectory, dirFonts);
            }

            return dirFonts;    // 如 "C:/WINDOWS/Fonts"
        }



        /// <summary>
        /// 安装字体（字体库文件必须是有效的字体文件，文件后缀无限制）
        /// </summary>
        /// <param name="fontPaths"></param>
        private void InstallFonts(IEnumerable<string> fontPaths)
        {
            // Each path is tried on its own. A failure is logged with the font path and the
            // exception, and the loop moves on to the next file.
            foreach (string fontPath in fontPaths)
            {
                try
                {
                    InstallFontFile(fontPath);
                }
                catch (Exception ex)
                {
                    PostLoggingMessage(string.Format(Resources.FontHelper_InstallFonts_FailedInstallFonts, fontPath), ex);
                }
            }
        }

        /// <summary>
        /// 安装字体（有安装文件）
        /// </summary>
        /// <param name="installer"></param>
        private void InstallMsFont(string installer)
        {
            string folder = Path.GetDirectoryName(installer);
            if (folder == null)
            {
                folder = string.Empty;
            }

            // An empty folder makes fontinst.inf relative to the current directory. If that file
            // is present, the installer runs once with no arguments. If it is absent, each .ttf is
            // copied into Fonts and the installer is run once per file with the copied path.
            string fontinstPath = string.IsNullOrEmpty(folder) ? @"fontinst.inf" : Path.Combine(folder, @"fontinst.inf");
            if (File.Exists(fontinstPath))
            {
                using Process process = Process.Start(installer);
                if (process != null)
                {
                    // Waits at most five seconds. The result of WaitForExit is not checked, so a
                    // slower installer can still be running when this method moves on.
                    process.WaitForExit(5000);
                }
            }
            else
            {
                var fonts = Directory.GetFiles(folder, @"*.ttf", SearchOption.AllDirectories);
                foreach (string fontPath in fonts)
                {
                    // Copying first means the installer receives the path inside the Fonts folder,
                    // not one inside the temp folder that InstallZipFont deletes afterwards.
                    string fileName = CopyFontToFontsDirectory(fontPath);
                    using var process = Process.Start(installer, fileName);
                    if (null != process)
                    {
                        process.WaitForExit(5000);
                    }
                }   
            }
        }

        /// <summary>
        /// 发送系统消息告诉系统字体库已经修改
        /// 注意：(调用SendMessage或PostMessage函数将发找一条WM_FONTCHANGE消息，使在系统中的所有顶级窗口都收到)
        /// </summary>
        /// <param name="fontName">字体名加后缀,如Arial.ttf</param>
        private void SendFontChangeMessage(string fontName)
        {
            //加载字体
            AddFontResource(fontName);
            // 这个HWND_BROADCAST的值是65535
            IntPtr HWND_BROADCAST = new IntPtr(0xffff);
            //#define WM_FONTCHANGE 0x001D
            const uint WM_FONTCHANGE = 0x001D;
            //发送Windows消息
            SendMessage(HWND_BROADCAST, WM_FONTCHANGE, IntPtr.Zero, IntPtr.Zero);
        }

        private void Test()
        {
            string path = @"C:\Users\demo\Desktop\msyh.ttf";
            string path2 = @"C:\Users\demo\Desktop\msyhbd.ttf";

            var array = new[] { path, path2 };
            foreach (var item in array)
            {
                var font = LoadFontFile(item);
            }
        }
    }
}
