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
            // Resolved against the process working directory, not the executable folder, so
            // launching from elsewhere finds no manual.
            string strHelpFilePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(),"HelpDocument.xps");
            if (!File.Exists(strHelpFilePath))
            {
                // With no manual, the viewer stays empty after this warning.
                MessageBox.Show("帮助文件不存在");
                return;
            }

            XpsDocument doc = new XpsDocument(strHelpFilePath, FileAccess.Read);
            documentviewer.Document = doc.GetFixedDocumentSequence();
        }
        
    }
}
