/*
 * Shows the current and latest versions and runs self-update. The constructor reads the running
 * file's version and starts a background check; CheckUpdate asks the update config for the newest
 * version, compares it and stores a status text, and CheckFinish then shows the result on the UI
 * thread. The button either closes the window or starts UpdateNewVersion, which downloads the
 * installer, checks its Authenticode signature, stops the main window's worker threads, launches
 * the installer and reports back on the UI thread. IsExecuting, shared across these threads,
 * blocks closing while work runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PdfSafeClientGui
{
    /// <summary>
    /// VersionWnd.xaml 的交互逻辑
    /// </summary>
    public partial class VersionWnd : Window
    {
        /// <summary>
        /// Installer addresses built once when the type initializes; the second, from the HTTP
        /// directory, is tried only when the first download fails.
        /// </summary>
        private static string UpdatePackegeUrl = CommonDef.UpdateUrlDir + CommonDef.RawInstallFilename;
        private static string UpdatePackegeHttpUrl = CommonDef.UpdateHttpUrlDir + CommonDef.RawInstallFilename;

        /// <summary>
        /// These texts also act as state: CheckFinish compares CurStatue and CurUpdateLog against
        /// them, and btUpdate_Click treats a button reading StateBtnClose as a close button.
        /// </summary>
        private static string StateChecking = "正在检查版本…";
        private static string StateHaveNew = "有新版本了！";
        private static string StateIsNew = "当前是最新版本！";
        private static string StateNotConnect = "未连接到服务";
        private static string StateUpdateing = "正在更新，请勿关闭！";
        private static string StateUpdateFail = "更新失败！";
        private static string StateDespNull = "更新内容：无";
        private static string StateBtnClose = "关 闭";

        private string CurVerVal;
        private string CurUpdateLog;
        private string NewVerVal;
        private string CurStatue;
        /// <summary>
        /// Written by the background threads and read on the UI thread; IsExecuting makes
        /// Window_Closing refuse to close while a check or update runs.
        /// </summary>
        private bool IsExistNewVer = false;
        private bool IsExecuting = false;
        public bool IsUpdateFinish = false;

        public delegate void DelegateUpdateUIPro();
        public delegate void DelegateFinishUpdateNewVersion();

        public VersionWnd()
        {
            InitializeComponent();

            tbUpdateLog.Text = "";
            btUpdate.IsEnabled = false;
            tbUpdateLog.IsReadOnly = true;
            lbVersionState.Content = StateChecking;
            lbNewVersion.Visibility = System.Windows.Visibility.Hidden;
            // The version comes from the running executable's file and is appended after the
            // label's design-time text.
            CurVerVal = FileOptions.FileOpt.GetVersion(FileOptions.FileOpt.GetProcessPath());
            this.lbCurrentVersion.Content = this.lbCurrentVersion.Content + CurVerVal;
            Thread UpdtThd = new Thread(new ParameterizedThreadStart(UpdateCheckThread));
            // A background thread does not keep the process alive if the application exits during
            // the check.
            UpdtThd.IsBackground = true;
            UpdtThd.Start(this);
        }


        /// <summary>
        /// 检查结果显示到界面
        /// </summary>
        public void CheckFinish()
        {
            // The button is enabled whatever the outcome; when there was no connection or no
            // update description applies, as when already current, its caption becomes the close
            // text so the next click closes rather than downloads.
            btUpdate.IsEnabled = true;
            tbUpdateLog.Text = CurUpdateLog;
            lbVersionState.Content = CurStatue;

            if (String.Equals(CurStatue, StateNotConnect) || 
                String.Equals(StateDespNull, CurUpdateLog))
            {
                btUpdate.Content = StateBtnClose;
            }

            // Without a connection NewVerVal may never have been filled, so the new-version label
            // stays hidden.
            if (!String.Equals(CurStatue, StateNotConnect))
            {
                this.lbNewVersion.Content = this.lbNewVersion.Content + NewVerVal;
                lbNewVersion.Visibility = System.Windows.Visibility.Visible;
            }

            IsExecuting = false;
        }

        /// <summary>
        /// 检查更新线程
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateCheckThread(Object obj)
        {
            try
            {
                // The thread argument is this same window, so CheckUpdate fills this instance's
                // fields.
                VersionWnd UpVer = (VersionWnd)obj;
                UpVer.CheckUpdate();
                // Controls may only be touched on the UI thread, so CheckFinish is marshalled
                // there once the check is done.
                this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateUpdateUIPro(CheckFinish));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 开始检查更新
        /// </summary>
        public void CheckUpdate()
        {
            try
            {
                IsExecuting = true;
                // GetVerInfo fills NewVerVal and CurUpdateLog by reference; when the primary
                // config URL call returns false the HTTP URL is tried, and that second result is
                // not checked.
                if (!Communication.UpdateCommunication.GetVerInfo(CommonDef.UpdateConfigFileUrl,
                    CommonDef.RawInstallFilename, ref NewVerVal, ref CurUpdateLog, CommonDef.Xml_Cfg_File_Ver_Desp))
                {
                    Communication.UpdateCommunication.GetVerInfo(CommonDef.UpdateConfigFileHttpUrl,
                    CommonDef.RawInstallFilename, ref NewVerVal, ref CurUpdateLog, CommonDef.Xml_Cfg_File_Ver_Desp);
                }


                // If neither call produced a version string, the Version constructor throws and
                // the catch reports no connection. Example: new 1.2.0 against current 1.1.5 makes
                // IsExistNewVer true and StateHaveNew; equal versions give StateIsNew with the
                // description replaced by StateDespNull.
                Version NewVer = new Version(NewVerVal);
                Version CurVer = new Version(CurVerVal);
                IsExistNewVer = NewVer > CurVer;

                if (IsExistNewVer)
                {
                    CurStatue = StateHaveNew;
                }
                else
                {
                    CurStatue = StateIsNew;
                    CurUpdateLog = StateDespNull;
                }
            }
            catch (System.Exception)
            {
                IsExecuting = false;
                CurStatue = StateNotConnect;
            }
        }

        /// <summary>
        /// 关闭其他线程
        /// </summary>
        private void CloseOtherThread()
        {
            // Asks MainWindow's worker threads to stop, then polls every 500 ms until the view
            // worker and both user threads report they are no longer running.
            MainWindow.IsStop = true;

            while (ViewMode.IsExecuting || MainWindow.IsUserActThreadRun || MainWindow.IsUserStatThreadRun)
            {
                ///关闭其他线程,如果其他线程没有运行到判断状态，永远等待下去
                System.Threading.Thread.Sleep(500);
            }
        }

        private void btUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The caption decides the action: the close text closes the window, any other text
            // starts an update.
            string state = (string)btUpdate.Content;

            ///关闭更新对话框
            if (StateBtnClose.Equals(state))
            {
                this.Close();
                return;
            }

             // Set before the thread starts so the window cannot be closed while downloading or
             // installing.
             IsExecuting = true;
             btUpdate.IsEnabled = false;
             lbVersionState.Content = StateUpdateing;

             Thread UpdtThd = new Thread(new ParameterizedThreadStart(UpdateNewVersion));
             UpdtThd.IsBackground = true;
             UpdtThd.Start(this);
        }

        /// <summary>
        ///更新最新版本
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateNewVersion(Object obj)
        {
            bool IsUpdateSuccess = false;

            //当前路径
            string PkgFile = FileOptions.FileOpt.GetProcessDir() + CommonDef.RawInstallFilename;

            // The package is saved in the executable's directory under its raw file name.
            if (Communication.HttpCommunication.Download(UpdatePackegeUrl, PkgFile))
            {
                IsUpdateSuccess = true;
            }
            else if (Communication.HttpCommunication.Download(UpdatePackegeHttpUrl, PkgFile))
            {
                IsUpdateSuccess = true;
            }

            // 安装包没有受信任的签名（例如明文 HTTP 下载途中被改动）时不运行它，按更新失败处理
            if (IsUpdateSuccess && IsTrustedPackage(PkgFile))
            {
                //下载成功并通过签名校验才关闭其他线程，否则它们照常运行
                CloseOtherThread();

                // Quoting keeps a path containing spaces as a single argument to cmd /c.
                string arguments = "\"" + PkgFile + "\"";
                RunCmd(arguments);
                IsExecuting = false;
                IsUpdateFinish = true;
                // Tells MainWindow its worker threads were stopped for the update.
                MainWindow.IsThreadStoped = true;
            }
            else
            {
                IsExecuting = false;
            }
            // Returns to the UI thread whether or not the update succeeded.
            this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateFinishUpdateNewVersion(FinishUpdateNewVersion));
        }

        private void FinishUpdateNewVersion()
        {
            // IsExecuting is already false by now, so Window_Closing lets this close through.
            if (IsUpdateFinish)
            {
                this.Close();
            }

            // Shows the failure text and re-enables the button; its caption is still the update
            // text, so a click starts another download.
            lbVersionState.Content = StateUpdateFail;
            btUpdate.IsEnabled = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while a version check or update is in progress.
            e.Cancel = IsExecuting;
        }

        // WINTRUST_ACTION_GENERIC_VERIFY_V2：校验文件的 Authenticode 签名
        private static Guid WinTrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// Managed mirrors of the native WinTrust structures; sequential layout, field order and
        /// the self-measured cbStruct must match what WinVerifyTrust reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustFileInfo));
            public string pcwszFilePath;
            public IntPtr hFile = IntPtr.Zero;
            public IntPtr pgKnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustData
        {
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr pPolicyCallbackData = IntPtr.Zero;
            public IntPtr pSIPClientData = IntPtr.Zero;
            public int dwUIChoice = 2;          // WTD_UI_NONE
            public int fdwRevocationChecks = 0; // WTD_REVOKE_NONE
            public int dwUnionChoice = 1;       // WTD_CHOICE_FILE
            public IntPtr pFile = IntPtr.Zero;
            public int dwStateAction = 0;       // WTD_STATEACTION_IGNORE
            public IntPtr hWVTStateData = IntPtr.Zero;
            public IntPtr pwszURLReference = IntPtr.Zero;
            public int dwProvFlags = 0;
            public int dwUIContext = 0;
        }

        /// <summary>
        /// Returns 0 when the file's signature verifies under the given action; any other value is
        /// a failure code.
        /// </summary>
        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, WinTrustData pWVTData);

        /// <summary>
        /// 文件带有受信任的 Authenticode 签名、签名后内容未被改动时返回 true
        /// </summary>
        public static bool IsTrustedPackage(string file)
        {
            WinTrustFileInfo fileInfo = new WinTrustFileInfo();
            fileInfo.pcwszFilePath = file;
            // WinTrustData refers to the file info by pointer, so it is copied into unmanaged
            // memory, including a native copy of the path string.
            IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            Marshal.StructureToPtr(fileInfo, pFile, false);
            try
            {
                WinTrustData data = new WinTrustData();
                data.pFile = pFile;
                // With a zero window handle and no UI no dialogs appear; any nonzero result or
                // exception counts as untrusted.
                return WinVerifyTrust(IntPtr.Zero, WinTrustActionGenericVerifyV2, data) == 0;
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                // DestroyStructure frees the native path copy made by StructureToPtr before the
                // block itself is released.
                Marshal.DestroyStructure(pFile, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(pFile);
            }
        }

        public static void RunCmd(string command)
        {
            Process p = new Process();
            // The package path is handed to cmd /c, which opens it as a command.
            p.StartInfo.FileName = @"cmd.exe";
            p.StartInfo.Arguments = @"/c " + command;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // WaitForExit(0) returns at once, so RunCmd does not wait for the installer; Dispose
            // only releases the process handle and leaves the process running.
            p.WaitForExit(0);
            p.Dispose();
        }
    }
}
