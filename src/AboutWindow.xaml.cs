/*
 * Window that shows the program's assembly version in its label.
 */
using System.Windows;

namespace FaceCompare
{
    /// <summary>
    /// AboutWindow.xaml 的 交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the label from the XAML.
            pbc_version.Content = "版本：" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }        
    }
}
