using Wpf.Ui.Appearance;
using Miteren.Views.Services;
using Miteren.ViewModels.Windows;
using Miteren.Views.Models;
using PageViewModels = Miteren.ViewModels.Pages;

namespace Miteren.Views.Pages
{
    /// <summary>
    /// Interaction logic for PerformancePage.xaml
    /// </summary>
    public partial class PerformancePage : System.Windows.Controls.Page
    {
        public PerformancePage()
        {
            InitializeComponent();
            // This singleton view model is shared with PerformanceSettingPage, so both pages show
            // the same state.
            DataContext = PageViewModels.PerformanceViewModel.Instance;
            // Re-applies the current theme with Mica each time the page is constructed.
            ApplicationThemeManager.Apply(ApplicationThemeManager.GetAppTheme(), Wpf.Ui.Controls.WindowBackdropType.Mica, true);
        }

        private void ButtonPerformanceSettings_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The new breadcrumb entry navigates with hierarchy, so a back navigation from the
            // settings page returns here.
            var rootNavigation = ((Windows.MainWindow)System.Windows.Application.Current.MainWindow).RootNavigation;
            MainViewModel.Instance.AddBreadcrumbItems(new BreadcrumbItem("PerformanceSetting", typeof(Pages.PerformanceSettingPage), rootNavigation));
        }
    }
}
