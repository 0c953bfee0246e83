/*
 * Runs the main window: it allows one running copy through a named global mutex, loads the
 * settings, creates the signing component and starts three background threads. One thread sends
 * the link-click counters every 200 ms, one sends usage statistics once, and one compares the
 * remote version with the running executable's version. The click handlers and the sender thread
 * share dicUserActionInfo under one lock. Closing happens in two rounds: the first Closing event
 * is cancelled and IsStop is set. A waiter thread then polls the running flags, sets
 * IsThreadStoped and closes the window again, and that second close goes through.
 */
using FileOptions;
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Communication;
using NSPdfSignCom;
using System.Reflection;
using System.Windows.Threading;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Threading;

namespace PdfSafeClientGui
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>

    public partial class MainWindow : Window
    {
        private static String HaveNewVersion = "新版本";
        /// <summary>
        /// Written by CheckUpdate on a background thread and read by CheckFinish only after the
        /// Dispatcher.Invoke that hands control to the UI thread.
        /// </summary>
        private static bool IsExistNewVer = false;
        private Thread ThreadWait;
        /// <summary>
        /// Set once by Window_Closing; the counter sender finishes its current pass and then leaves
        /// its loop.
        /// </summary>
        public static bool IsStop = false;
        /// <summary>
        /// These two flags are polled by WaitForCloseWndThread, so the window will not close while
        /// an upload is in progress.
        /// </summary>
        public static bool IsUserActThreadRun = false;
        public static bool IsUserStatThreadRun = false;
        /// <summary>
        /// Once true, Window_Closing stops cancelling the close.
        /// </summary>
        public static bool IsThreadStoped = false;
        public static String ProdVersion = "";
        public static String ProdName = "";
        /// <summary>
        /// Re-enables the add, add-folder, delete and execute buttons and the task grid on all five
        /// task tabs.
        /// </summary>
        public void enableAction()
        {
            btAdd.IsEnabled = true;
            btAddFolder.IsEnabled = true;
            btDel.IsEnabled = true;
            dgSignTask.IsEnabled = true;
            btExe.IsEnabled = true;
            btOlAdd.IsEnabled = true;
            btOlAddFolder.IsEnabled = true;
            btOlDel.IsEnabled = true;
            dgOlSignTask.IsEnabled = true;
            btOlExe.IsEnabled = true;
            btEncryAdd.IsEnabled = true;
            btEncryAddFolder.IsEnabled = true;
            btEncryDel.IsEnabled = true;
            dgEncryTask.IsEnabled = true;
            btEncryExe.IsEnabled = true;
            btDecryAdd.IsEnabled = true;
            btDecryAddFolder.IsEnabled = true;
            btDecryDel.IsEnabled = true;
            dgDecryTask.IsEnabled = true;
            btDecryExe.IsEnabled = true;
            btTsaAdd.IsEnabled = true;
            btTsaAddFolder.IsEnabled = true;
            btTsaDel.IsEnabled = true;
            dgTsaTask.IsEnabled = true;
            btTsaExe.IsEnabled = true;
        }
        public static NSPdfSignCom.PdfSignCom pdfSignCom = null;
        public static log4net.ILog log;
        public static Config config = null;
        

        /// <summary>
        /// Kept in a static field so that the mutex, and its ownership, stays referenced for as
        /// long as the process runs.
        /// </summary>
        public static System.Threading.Mutex run;

        public static bool IsRunning()
        {
            bool createdNew;
            // The Global\ prefix makes the name visible across sessions, and initiallyOwned is
            // true. createdNew comes back false when another process already holds the name, so
            // the method reports that a copy is already running.
            run = new System.Threading.Mutex(true, @"Global\PdfSafeClientGui", out createdNew);

            if (createdNew == true)
            {
                return false;
            }

            log.Info("已经运行 PdfSafeClientGui.exe");
            return true;
        }


        /// <summary>
        /// 用户数据上传相关，begin
        /// </summary>
        //定义用户行为数据dictionary
        public static Dictionary<string, int> dicUserActionInfo = new Dictionary<string, int>();

        //发送用户行为数据线程
        public void SendUserActionThread(object obj)
        {
            // A do-while loop, so at least one pass runs even if IsStop is already set.
            do
            {
                IsUserActThreadRun = true;

                //创建用户行为数据键列表
                List<string> lstUserActionInfo = new List<string>();
                //创建待上传用户行为数据dictionary
                Dictionary<string, string> dicSend = new Dictionary<string, string>();
                // The click handlers take the same lock, so a click between the copy and the reset
                // to 0 is not lost.
                lock (dicUserActionInfo)
                {
                    // The keys are copied first because changing a value while enumerating the
                    // dictionary's own Keys collection can throw on .NET Framework.
                    lstUserActionInfo.AddRange(dicUserActionInfo.Keys);
                    foreach (string key in lstUserActionInfo)
                    {
                        // For example, counts of buyLink 2, otherLink 0 and signFile 1 produce
                        // dicSend {buyLink:"2", signFile:"1"}. buyLink and signFile then drop back
                        // to 0, and otherLink is not sent.
                        if (dicUserActionInfo[key] > 0)
                        {
                            dicSend.Add(key, dicUserActionInfo[key].ToString());
                            //将已上传的备份数据置为0
                            dicUserActionInfo[key] = 0;
                        }
                    }
                }

                // The upload runs outside the lock, so a slow request does not block the click
                // handlers. Counts are cleared before sending, so each click is sent at most once.
                if (dicSend.Count > 0)
                {
                    UserStatCommunication.SendUserAction(CommonDef.LogUrl, dicSend);
                }
                Thread.Sleep(200);
            } while (!IsStop);

            // Cleared only after the loop ends, so the close waiter also waits for the last
            // upload.
            IsUserActThreadRun = false;
        }

        //发送用户数据线程
        public void SendUserStatisticsThread(object obj)
        {
            // Held true for the single statistics upload, so the window cannot finish closing in
            // the middle of it.
            IsUserStatThreadRun = true;
            //获取并上传用户数据
            UserStatCommunication.SendUserStatistics(CommonDef.LogUrl);
            IsUserStatThreadRun = false;
        }
        /// <summary>
        /// 用户数据上传相关，end
        /// </summary>

        /// <summary>
        /// 检查更新相关，begin
        /// </summary>
        // check update related
        public void CheckUpdate()
        {
            try
            {
                String strProfVer = "";
                String strTipMsg = "";
                String strCurVer = FileOpt.GetVersion(FileOpt.GetProcessPath());
                // The first URL is tried first, and the second URL only if GetVerInfo returns
                // false. If both fail, strProfVer stays empty, new Version("") throws, and the
                // catch below hides it, so no new-version label appears.
                if (false == UpdateCommunication.GetVerInfo(
                    CommonDef.UpdateConfigFileUrl,
                    CommonDef.RawInstallFilename,
                    ref strProfVer,
                    ref strTipMsg,
                    CommonDef.Xml_Cfg_File_Ver_Desp))
                {
                    UpdateCommunication.GetVerInfo(
                    CommonDef.UpdateConfigFileHttpUrl,
                    CommonDef.RawInstallFilename,
                    ref strProfVer,
                    ref strTipMsg,
                    CommonDef.Xml_Cfg_File_Ver_Desp);
                }

                Version profVer = new Version(strProfVer);
                Version curVer = new Version(strCurVer);
                IsExistNewVer = (profVer > curVer);

                //在UI线程上显示检查结果
                this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateUpdateUIPro(CheckFinish));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wraps calls with no parameters so they can be run on the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate void DelegateUpdateUIPro();
        //在UI线程显示检查更新的结果
        public void CheckFinish()
        {
            // The label only ever changes to the red new-version text; when there is nothing new,
            // it keeps its XAML content.
            if (true == IsExistNewVer)
            {
                lbCheckVer.Foreground = System.Windows.Media.Brushes.Red;
                lbCheckVer.Content = HaveNewVersion;
            }
        }

        /// <summary>
        /// 检查更新相关，end
        /// </summary>

        public MainWindow()
        {
            try
            {
                //log初始化
                log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                if (log == null) { throw new System.Exception(); }
                log.Info("进入 PdfSafeClientGui.exe");
                // Shutdown is only a request, so the constructor returns right after it: the second
                // instance loads no settings and starts no threads.
                if (true == IsRunning())
                {
                    log.Info("已经运行 PdfSafeClientGui.exe");
                    App.Current.Shutdown();
                    return;
                }

                // 清除上次遗留的安装文件
                try
                {
                    // Errors while deleting are swallowed, so a locked or missing leftover
                    // installer does not stop startup.
                    String setupFile = FileOptions.FileOpt.GetProcessDir() + CommonDef.RawInstallFilename;
                    if (File.Exists(setupFile))
                    { File.Delete(setupFile); } // 清除第一副本安装文件
                }
                catch (Exception)
                { }

                // Creates the named controls, so it must run before this window is handed to the
                // view model and to config.
                InitializeComponent();
                // Routes every close attempt through the two-round shutdown in Window_Closing.
                this.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
                // Assigning the view model sets DataContext, which is where the XAML bindings look
                // for it.
                ViewModelRef = new ViewMode();
                ViewModelRef.View = this;
                config = Config.GetConfig();
                config.View = this;
                config.LoadConfig();
                pdfSignCom = new NSPdfSignCom.PdfSignCom();
                if (null == pdfSignCom)
                {
                    log.Error("PdfSignCom() failed.");
                    throw new System.Exception();
                }
                // These are the only keys the click handlers increment; their ++ on a missing key
                // would throw KeyNotFoundException. They are added before the sender thread
                // starts.
                dicUserActionInfo.Add("buyLink", 0);
                dicUserActionInfo.Add("otherLink", 0);
                dicUserActionInfo.Add("signFile", 0);
                // All three are background threads, so they cannot keep the process alive after
                // the window shuts down.
                new Thread(new ParameterizedThreadStart(SendUserActionThread)) { IsBackground = true }.Start();
                new Thread(new ParameterizedThreadStart(SendUserStatisticsThread)) { IsBackground = true }.Start();
                new Thread(new ThreadStart(CheckUpdate)) { IsBackground = true }.Start();
            }
            catch (Exception e1)
            {
                log.ErrorFormat("MainWindow exception: {0}", e1.Message);
                throw e1;
            }
        }

        public ViewMode ViewModelRef
        {
            get
            {
                // Returns null if DataContext holds some object other than a ViewMode.
                return DataContext as ViewMode;
            }
            set
            {
                DataContext = value;
            }
        }


        /// <summary>
        /// Opens the page, then counts the click under buyLink; the other link handlers below count
        /// under otherLink.
        /// </summary>
        private void Buy_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://buy.vendor.example/");

            lock (dicUserActionInfo)
            {
                dicUserActionInfo["buyLink"]++;
            }
        }
        private void Register_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://login.vendor.example/reg.html");

            lock (dicUserActionInfo)
            {
                dicUserActionInfo["otherLink"]++;
            }
        }
        private void TechSup_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/contact/");

            lock (dicUserActionInfo)
            {
                dicUserActionInfo["otherLink"]++;
            }
        }
        private void Help_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/contact/");

            lock (dicUserActionInfo)
            {
                dicUserActionInfo["otherLink"]++;
            }
        }

        /// <summary>
        /// Unlike the other link handlers, this one updates no counter.
        /// </summary>
        private void About_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://helpx.adobe.com/cn/acrobat/11/using/validating-digital-signatures.html#timestamp_a_document");
        }
        private void FeedBack_Click(object sender, MouseButtonEventArgs e)
        {
            FeedBackWnd feedBackWnd = new FeedBackWnd();
            feedBackWnd.Owner = this;
            feedBackWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            feedBackWnd.ShowDialog();
        }
        /// <summary>
        /// When the version dialog reports a finished update, Close triggers the normal two-round
        /// shutdown.
        /// </summary>
        private void Version_Click(object sender, MouseButtonEventArgs e)
        {
            VersionWnd versionWnd = new VersionWnd();
            versionWnd.Owner = this;
            versionWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            versionWnd.ShowDialog();
            if (versionWnd.IsUpdateFinish == true)
            {
                this.Close();
            }
        }


        public delegate void DelegateCloseWnd();

        private void ShowClosingWnd()
        {
            TipWnd tipWnd = new TipWnd("正在关闭…");
            tipWnd.Owner = this;
            tipWnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            tipWnd.ShowDialog();
        }

        /// <summary>
        /// The modal tip is opened from its own thread, so Window_Closing can return without
        /// waiting. Invoke blocks only this helper thread until the dialog closes.
        /// </summary>
        private void ShowClosingWndThread(object obj)
        {
            this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateCloseWnd(ShowClosingWnd));
        }

        private void WaitForCloseWndThread(object obj)
        {
            // Checks every 100 ms until no task is running and both upload threads have cleared
            // their flags.
            while (true == ViewMode.IsExecuting || true == IsUserActThreadRun || true == IsUserStatThreadRun)
            {
                Thread.Sleep(100);
            }
            // This must be set before Close, so the Closing event raised by the next line is not
            // cancelled.
            IsThreadStoped = true;
            log.Info("退出：SignClientGui.exe");
            // Runs on the UI thread and enters Window_Closing again, which now lets the window
            // close.
            this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new DelegateCloseWnd(this.Close));
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (false == IsThreadStoped)
            {
                Thread thrdWaitMsgBox = new Thread(new ParameterizedThreadStart(ShowClosingWndThread));
                thrdWaitMsgBox.Start();
            }
            // The IsStop check makes sure the waiter starts, and the settings are saved, only
            // once, even if the user tries to close several times.
            if (false == IsThreadStoped && false == IsStop)
            {
                ThreadWait = new Thread(new ParameterizedThreadStart(WaitForCloseWndThread));
                ThreadWait.Start();
                config.Save();
                IsStop = true;
                // Covers the case where the waiter has already exited, so the close can go ahead
                // at once.
                if (false == ThreadWait.IsAlive)
                {
                    IsThreadStoped = true;
                }
            }
            // On the first attempt IsThreadStoped is false, so Cancel is true and the window stays
            // open; the waiter's later Close is the one that ends it.
            e.Cancel = !IsThreadStoped;
        }

        /// <summary>
        /// Puts the postfix, replace, algorithm, signature text and password controls back to fixed
        /// defaults, with automatic algorithm selection, and saves them at once.
        /// </summary>
        private void RestoreSetting_Click(object sender, RoutedEventArgs e)
        {
            rbAddPostfix.IsChecked = true;
            tbSignPostfix.Text = "已签名";
            tbEncryPostfix.Text = "已加密";
            tbDecryPostfix.Text = "已解密";
            tbTsaPostfix.Text = "已附加时间戳";
            cbReplacePostfixFile.IsChecked = true;
            rbAlgAuto.IsChecked = true;
            rbSha1.IsChecked = false;
            rbSha2.IsChecked = false;
            tbSignReason.Text = "";
            tbSignLocation.Text = "";
            pbPdfPswd.Password = "";
            tbSignContact.Text = "";
            rb128.IsChecked = true;
            config.Save();
            log.Info("恢复默认设置");
        }


        /// <summary>
        /// Logo clicks count under otherLink, the same as the support and register links.
        /// </summary>
        private void Logo_Click(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/");

            lock (dicUserActionInfo)
            {
                dicUserActionInfo["otherLink"]++;
            }
        }
    }
}
