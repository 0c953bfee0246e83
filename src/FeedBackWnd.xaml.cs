/*
 * A feedback dialog that posts the text box content as a single content field to the feedback URL.
 * It closes on success and stays open on failure, keeping the text so the user can retry.
 */
using System.Collections.Generic;
using System.Windows;
using Communication;

namespace PdfSafeClientGui
{
    /// <summary>
    /// FeedBackWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FeedBackWnd : Window
    {
        public FeedBackWnd()
        {
            InitializeComponent();
        }

        private void btSubmit_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dicFeedback = new Dictionary<string, string>();
            dicFeedback.Add("content", tbContent.Text);
            // Post runs synchronously on the UI thread, so the window is unresponsive until the
            // request finishes or fails.
            if (HttpCommunication.Post(CommonDef.FeedbackUrl, dicFeedback))
            {
                MessageBox.Show("感谢您的反馈！");
                this.Close();
            }
            else
            {
                MessageBox.Show("提交失败");
            }
        }
    }
}
