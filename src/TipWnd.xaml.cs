/*
 * Window that shows the message passed to its constructor in its label.
 */
using System.Windows;

namespace PdfSafeClientGui
{
    /// <summary>
    /// TipWnd.xaml 的交互逻辑
    /// </summary>
    public partial class TipWnd : Window
    {
        public TipWnd(string msg)
        {
            InitializeComponent();
            lbMsg.Content = msg;
        }
    }
}
