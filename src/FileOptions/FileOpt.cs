/*
 * Locates the running program through the entry assembly and reads file versions. GetProcessDir is
 * built on GetProcessPath.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace FileOptions
{
    /// <summary>
    /// 当前进程的路径和文件版本
    /// </summary>
    public class FileOpt
    {
        // 正在运行的 exe 的完整路径
        public static string GetProcessPath()
        {
            return Assembly.GetEntryAssembly().Location;
        }

        // exe 所在的目录，以路径分隔符结尾，调用方直接在后面接文件名
        public static string GetProcessDir()
        {
            return Path.GetDirectoryName(GetProcessPath()) + Path.DirectorySeparatorChar;
        }

        // 文件的文件版本，例如 1.0.0.0
        public static string GetVersion(string path)
        {
            // FileVersion is null when the file has no version resource.
            return FileVersionInfo.GetVersionInfo(path).FileVersion;
        }
    }
}
