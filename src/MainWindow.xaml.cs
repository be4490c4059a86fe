/*
 * Main window whose four buttons each open one tool window as a modal dialog owned by this window.
 */
using System.Windows;

namespace FaceCompare
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void BtnBatchCompare_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the dialog above this window. ShowDialog blocks until the dialog
            // closes, so only one tool window can be open at a time.
            new BatchCompareWindow { Owner = this }.ShowDialog();
        }

        private void BtnIDCardRecord_Click(object sender, RoutedEventArgs e)
        {
            new IDCardRecord { Owner = this }.ShowDialog();
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            new Help { Owner = this }.ShowDialog();
        }

        private void BtnAbout_Click(object sender, RoutedEventArgs e)
        {
            new AboutWindow { Owner = this }.ShowDialog();
        }
    }
}
