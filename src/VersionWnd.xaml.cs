using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;
using System.ComponentModel;

namespace PdfSafeClientGui
{
    /// <summary>
    /// VersionWnd.xaml 的交互逻辑
    /// </summary>
    public partial class VersionWnd : Window
    {
        private static string UpdatePackegeUrl = CommonDef.UpdateUrlDir + CommonDef.RawInstallFilename;
        private static string UpdatePackegeHttpUrl = CommonDef.UpdateHttpUrlDir + CommonDef.RawInstallFilename;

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
            CurVerVal = FileOptions.FileOpt.GetVersion(FileOptions.FileOpt.GetProcessPath());
            string CurrVersion = this.lbCurrentVersion.Content + CurVerVal;
            this.lbCurrentVersion.Content = CurrVersion;
            Thread UpdtThd = new Thread(new ParameterizedThreadStart(UpdateCheckThread));
            UpdtThd.IsBackground = true;
            UpdtThd.Start(this);
        }


        /// <summary>
        /// 检查结果显示到界面
        /// </summary>
        public void CheckFinish()
        {
            btUpdate.IsEnabled = true;
            tbUpdateLog.Text = CurUpdateLog;
            lbVersionState.Content = CurStatue;

            if (String.Equals(CurStatue, StateNotConnect) || 
                String.Equals(StateDespNull, CurUpdateLog))
            {
                btUpdate.Content = StateBtnClose;
            }

            if (!String.Equals(CurStatue, StateNotConnect))
            {
                string CurrVersion = this.lbNewVersion.Content + NewVerVal;
                this.lbNewVersion.Content = CurrVersion;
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
                VersionWnd UpVer = (VersionWnd)obj;
                UpVer.CheckUpdate();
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
                if (!Communication.UpdateCommunication.GetVerInfo(CommonDef.UpdateConfigFileUrl,
                    CommonDef.RawInstallFilename, ref NewVerVal, ref CurUpdateLog, CommonDef.Xml_Cfg_File_Ver_Desp))
                {
                    Communication.UpdateCommunication.GetVerInfo(CommonDef.UpdateConfigFileHttpUrl,
                    CommonDef.RawInstallFilename, ref NewVerVal, ref CurUpdateLog, CommonDef.Xml_Cfg_File_Ver_Desp);
                }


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
            MainWindow.IsStop = true;

            while (ViewMode.IsExecuting || MainWindow.IsUserActThreadRun || MainWindow.IsUserStatThreadRun)
            {
                ///关闭其他线程,如果其他线程没有运行到判断状态，永远等待下去
                System.Threading.Thread.Sleep(500);
            }
        }

        private void btUpdate_Click(object sender, RoutedEventArgs e)
        {
            string state = (string)btUpdate.Content;

            ///关闭更新对话框
            if (StateBtnClose.Equals(state))
            {
                this.Close();
                return;
            }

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

            if (Communication.HttpCommunication.Download(UpdatePackegeUrl, PkgFile))
            {
                IsUpdateSuccess = true;
            }
            else if (Communication.HttpCommunication.Download(UpdatePackegeHttpUrl, PkgFile))
            {
                IsUpdateSuccess = true;
            }

            if (IsUpdateSuccess)
            {
                //下载成功才关闭其他线程，下载失败时它们照常运行
                CloseOtherThread();

                string arguments = "\"" + PkgFile + "\"";
                RunCmd(arguments);
                IsExecuting = false;
                IsUpdateFinish = true;
                MainWindow.IsThreadStoped = true;
            }
            else
            {
                IsExecuting = false;
            }
            this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateFinishUpdateNewVersion(FinishUpdateNewVersion));
        }

        private void FinishUpdateNewVersion()
        {
            if (IsUpdateFinish)
            {
                this.Close();
            }

            lbVersionState.Content = StateUpdateFail;
            btUpdate.IsEnabled = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = IsExecuting;
        }

        public static void RunCmd(string command)
        {
            Process p = new Process();
            p.StartInfo.FileName = @"cmd.exe";
            p.StartInfo.Arguments = @"/c " + command;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            p.WaitForExit(0);
        }
    }
}
