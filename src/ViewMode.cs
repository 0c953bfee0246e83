/*
 * Holds one task list per tab for MainWindow to bind to; all of them are filled from TestData when
 * the object is built. A static flag, shared by every instance, marks a running batch.
 */
using System.Collections.Generic;

namespace PdfSafeClientGui
{
    /// <summary>
    /// MainWindow 的 DataContext，持有各个标签页的任务列表
    /// </summary>
    public class ViewMode
    {
        // 有批量任务正在执行时为 true，关闭窗口和更新程序都要等它结束
        public static bool IsExecuting = false;

        /// <summary>
        /// A back-reference to the window; nothing in this class sets it.
        /// </summary>
        public MainWindow View { get; set; }

        public List<Task> SignTaskList { get; set; }
        public List<Task> SignOlTaskList { get; set; }
        public List<Task> EncryTaskList { get; set; }
        public List<Task> DecryTaskList { get; set; }
        public List<Task> TsaTaskList { get; set; }

        public ViewMode()
        {
            SignTaskList = TestData.GetSignData();
            SignOlTaskList = TestData.GetOlSignData();
            EncryTaskList = TestData.GetEncryData();
            DecryTaskList = TestData.GetDecryData();
            TsaTaskList = TestData.GetTsaData();
        }
    }
}
