/*
 * A page whose button moves to BlankPage1 through the shared navigation service, recording the
 * step so that BlankPage1 can go back here.
 */
using System.Windows;
using System.Windows.Controls;
using Miteren.Views.Services;

namespace Miteren.Views.Pages
{
    /// <summary>
    /// BlankPage.xaml 的交互逻辑
    /// </summary>
    public partial class BlankPage : System.Windows.Controls.Page
    {
        public BlankPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MiteRenService.NavigationService.NavigateWithHierarchy(typeof(Pages.BlankPage1));
        }
    }
}
