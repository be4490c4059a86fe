using System.IO;
using System.Windows;
using System.Windows.Xps.Packaging;

namespace FaceCompare
{
    /// <summary>
    /// Help.xaml 的 交互逻辑
    /// </summary>
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Resolved against the executable folder, so the manual is found wherever the
            // program is launched from.
            string strHelpFilePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,"HelpDocument.xps");
            if (!File.Exists(strHelpFilePath))
            {
                // With no manual, the viewer stays empty after this warning.
                MessageBox.Show("帮助文件不存在");
                return;
            }

            XpsDocument doc = new XpsDocument(strHelpFilePath, FileAccess.Read);
            documentviewer.Document = doc.GetFixedDocumentSequence();
            // 窗口关闭时关闭文档，释放文件句柄
            this.Closed += (s, args) => doc.Close();
        }
        
    }
}
