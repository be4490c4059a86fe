/*
 * Code-behind for a login window, whose constructor builds the layout defined in its XAML.
 */
using System.Windows;

namespace FaceCompare
{
    /// <summary>
    /// Login.xaml 的 交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
        }

        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
