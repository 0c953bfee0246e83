/*
 * Builds the form payloads for the log server and hands them to HttpCommunication.Post, so a
 * failed upload only shows up as a false return.
 */
using System;
using System.Collections.Generic;
using FileOptions;

namespace Communication
{
    /// <summary>
    /// 向日志服务器上传用户行为和用户数据
    /// </summary>
    public class UserStatCommunication
    {
        // 上传用户行为计数，例如 signFile=3
        public static bool SendUserAction(string url, Dictionary<string, string> dicAction)
        {
            return HttpCommunication.Post(url, dicAction);
        }

        // 上传操作系统版本和本程序的版本
        public static bool SendUserStatistics(string url)
        {
            Dictionary<string, string> dicStat = new Dictionary<string, string>();
            dicStat.Add("os", Environment.OSVersion.ToString());
            // ver is the file version of the exe found by FileOpt.GetProcessPath.
            dicStat.Add("ver", FileOpt.GetVersion(FileOpt.GetProcessPath()));
            return HttpCommunication.Post(url, dicStat);
        }
    }
}
