/*
 * A settings page bound to the shared SettingsViewModel instance, set as its data context before
 * the XAML components are built.
 */
using System.Windows.Controls;
using PageViewModels = Miteren.ViewModels.Pages;
namespace Miteren.Views.Pages
{

    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage : Page
    {
        public SettingsPage()
        {
            DataContext = PageViewModels.SettingsViewModel.Instance;
            InitializeComponent();
        }
    }
}
