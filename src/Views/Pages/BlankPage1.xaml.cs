/*
 * A page whose button calls GoBack on the shared navigation service, returning to the page it was
 * reached from, such as BlankPage.
 */
using System.Windows;
using System.Windows.Controls;
using Miteren.Views.Services;

namespace Miteren.Views.Pages
{
    /// <summary>
    /// BlankPage1.xaml 的交互逻辑
    /// </summary>
    public partial class BlankPage1 : System.Windows.Controls.Page
    {
        public BlankPage1()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MiteRenService.NavigationService.GoBack();
        }
    }
}
