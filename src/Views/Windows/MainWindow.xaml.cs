/*
 * Main window that hosts the navigation view, snackbar presenter and dialog host, and wires them
 * to the shared services once loaded, opening on the performance page. Closing the window in
 * normal state only hides it. Static helpers show, toggle or shut down the app by marshalling onto
 * the UI thread.
 */
using H.NotifyIcon;
using System.ComponentModel;
using System.Windows;
using Wpf.Ui.Controls;
using Wpf.Ui.Appearance;
using Miteren.ViewModels.Windows;
using Miteren.Views.Models;
using Miteren.Managers;

namespace Miteren.Views.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : FluentWindow
    {

        /// <summary>
        /// Time of the last show/hide toggle, used to ignore toggles that follow within 0.2 s.
        /// </summary>
        static DateTime showHideTime = DateTime.MinValue;
        private TaskbarIcon notifyIcon;
        public MainViewModel viewModel { get; set; }

        public MainWindow()
        {
            viewModel = MainViewModel.Instance;
            // The window itself is the data context, so XAML reaches the view model through the
            // viewModel property.
            this.DataContext = this;
            SystemThemeWatcher.Watch(
                this,
                WindowBackdropType.Mica,
                true
            );

            InitializeComponent();
            Closing += MainWindow_Closing;
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Done on Loaded, after the XAML-created controls exist; the service calls elsewhere
            // in the app depend on this wiring.
            Services.MiteRenService.NavigationService.SetNavigationControl(RootNavigation);
            Services.MiteRenService.SnackbarService.SetSnackbarPresenter(SnackbarPresenter);
            Services.MiteRenService.ContentDialogService.SetDialogHost(RootContentDialog);

            RootNavigation.Navigate(typeof(Pages.PerformancePage));
            viewModel.SetBreadcrumbItems(new BreadcrumbItem(Performance, RootNavigation));
        }

        /// <summary>
        /// A menu pick starts the breadcrumb trail afresh at its page.
        /// </summary>
        private void NavigationViewItem_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SetBreadcrumbItems(new BreadcrumbItem((NavigationViewItem)sender, RootNavigation));
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only a normal-state window is hidden instead of closed; when maximized or minimized
            // the close goes ahead.
            if (this.WindowState == WindowState.Normal)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        public static void ShowMiteRen()
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Application.Current.MainWindow is MainWindow mainWindow)
                    {
                        mainWindow.Show();
                        mainWindow.Activate();
                    }
                });
            }
        }

        public static void ShowHideMiteren()
        {
            // Debounce: a toggle 0.1 s after the last one returns here, while one 0.3 s after goes
            // through.
            if ((DateTime.Now - showHideTime).TotalSeconds < 0.2)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

                if (mainWindow.Visibility == Visibility.Visible)
                {
                    mainWindow.Hide();
                }
                else
                {
                    ShowMiteRen();
                }
            });
            // Recorded after Invoke finishes, since Invoke runs the toggle synchronously.
            showHideTime = DateTime.Now;
        }

        public static void Exit()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }
    }
}
