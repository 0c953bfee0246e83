/*
 * Runs the update, download and statistics code against a loopback server that serves files from a
 * fresh temp directory and records posted forms. Each test gets its own directory and server
 * through the constructor, and Dispose removes them. Request URLs keep the paths of the addresses
 * in CommonDef but swap in the local server's host and port, so the code under test hits the same
 * paths it would in use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Communication;
using FileOptions;
using Xunit;

namespace PdfSafeClientGui.Tests
{
    /// <summary>
    /// 更新检查、更新下载和用户数据上传，对着回环地址上的 VendorServer 运行
    /// </summary>
    public class CommunicationTests : IDisposable
    {
        /// <summary>
        /// Only the file name of the update URL and the path of the log URL are kept; the host is
        /// replaced by the local server's.
        /// </summary>
        private static readonly string UpdateListName = Path.GetFileName(new Uri(CommonDef.UpdateConfigFileUrl).AbsolutePath);
        private static readonly string LogPath = new Uri(CommonDef.LogUrl).AbsolutePath;

        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly VendorServer server;

        public CommunicationTests()
        {
            Directory.CreateDirectory(dir);
            server = new VendorServer(dir);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UpdateCheckFallsBackToHttpCopyAndFindsNewerVersion()
        {
            File.WriteAllText(Path.Combine(dir, UpdateListName),
                "<update><file name=\"PDFSignTool.exe\" ver=\"1.0.1.0\"><desp-cn>修复若干问题</desp-cn></file></update>");
            string unreachable;
            // Starting a server and then disposing it yields a loopback URL whose listener is
            // closed, so the first GetVerInfo call below cannot connect.
            using (VendorServer closed = new VendorServer(dir))
            {
                unreachable = closed.Url;
            }
            string ver = "";
            string desp = "";

            // This must return false, and ver and desp stay "" because the failure happens before
            // either is assigned.
            Assert.False(UpdateCommunication.GetVerInfo(unreachable + UpdateListName, CommonDef.RawInstallFilename, ref ver, ref desp, CommonDef.Xml_Cfg_File_Ver_Desp));
            Assert.True(UpdateCommunication.GetVerInfo(server.Url + UpdateListName, CommonDef.RawInstallFilename, ref ver, ref desp, CommonDef.Xml_Cfg_File_Ver_Desp));
            Assert.Equal("1.0.1.0", ver);
            Assert.Equal("修复若干问题", desp);
            Assert.True(new Version(ver) > new Version(FileOpt.GetVersion(typeof(CommunicationTests).Assembly.Location)));

            // A name absent from the list gives false and leaves the values from the previous
            // successful call untouched.
            Assert.False(UpdateCommunication.GetVerInfo(server.Url + UpdateListName, "PDFSignTool.msi", ref ver, ref desp, CommonDef.Xml_Cfg_File_Ver_Desp));
            Assert.Equal("1.0.1.0", ver);
            Assert.Equal("修复若干问题", desp);
        }

        [Fact]
        public void DownloadSavesTheInstallerAndFailsForAMissingFile()
        {
            // The download must reproduce these exact bytes.
            byte[] installer = { 0x4D, 0x5A, 0x90, 0x00, 0xFF };
            File.WriteAllBytes(Path.Combine(dir, CommonDef.RawInstallFilename), installer);
            string target = Path.Combine(dir, "saved.exe");

            Assert.True(HttpCommunication.Download(server.Url + CommonDef.RawInstallFilename, target));
            Assert.Equal(installer, File.ReadAllBytes(target));
            // The server answers 404 for an unknown name, and Download reports that as false.
            Assert.False(HttpCommunication.Download(server.Url + "missing.exe", Path.Combine(dir, "saved-missing.exe")));
        }

        [Fact]
        public void UserActionCountsArriveAtTheLogServer()
        {
            Dictionary<string, string> dicSend = new Dictionary<string, string>();
            dicSend.Add("signFile", "3");
            dicSend.Add("buyLink", "1");

            UserStatCommunication.SendUserAction(server.Url.TrimEnd('/') + LogPath, dicSend);

            // Exactly one form must have reached the log path, and its fields must equal the sent
            // dictionary.
            Assert.Equal(new[] { dicSend }, server.PostsTo(LogPath));
        }

        [Fact]
        public void UserStatisticsSendOsAndVersion()
        {
            UserStatCommunication.SendUserStatistics(server.Url.TrimEnd('/') + LogPath);

            Dictionary<string, string> fields = Assert.Single(server.PostsTo(LogPath));
            Assert.Equal(Environment.OSVersion.ToString(), fields["os"]);
            // Both sides compute ver the same way, so this checks delivery rather than the value
            // itself. NotEmpty guards against both sides being empty.
            Assert.Equal(FileOpt.GetVersion(FileOpt.GetProcessPath()), fields["ver"]);
            Assert.NotEmpty(fields["ver"]);
        }
    }
}
