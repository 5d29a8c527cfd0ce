// Stand-in for the WPF-UI library (Wpf.Ui), which NuGet does not serve here: the navigation, snackbar
// and dialog services Miteren calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Wpf.Ui.Controls;

namespace Wpf.Ui
{
    public class NavigationService
    {
        private NavigationView navigationControl;

        /// <summary>
        /// The navigation control creates the pages itself, so no provider is kept.
        /// </summary>
        public NavigationService(IServiceProvider serviceProvider = null)
        {
        }

        public void SetNavigationControl(NavigationView navigation) => navigationControl = navigation;

        public bool NavigateWithHierarchy(Type pageType) => navigationControl?.NavigateWithHierarchy(pageType) ?? false;

        public bool GoBack() => navigationControl?.GoBack() ?? false;
    }

    public class SnackbarService
    {
        private SnackbarPresenter presenter;
        private readonly DispatcherTimer timer = new();

        public SnackbarService()
        {
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                presenter.Content = null;
            };
        }

        public void SetSnackbarPresenter(SnackbarPresenter snackbarPresenter) => presenter = snackbarPresenter;

        /// <summary>
        /// Shows title, message and icon in the presenter until the time is up; a new notice replaces
        /// the one shown.
        /// </summary>
        public void Show(string title, string message, ControlAppearance appearance, FrameworkElement icon, TimeSpan timeout)
        {
            if (presenter == null)
                return;
            var text = new StackPanel();
            text.Children.Add(new System.Windows.Controls.TextBlock { Text = title, FontWeight = FontWeights.Bold });
            text.Children.Add(new System.Windows.Controls.TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            var content = new StackPanel { Orientation = Orientation.Horizontal };
            icon.Margin = new Thickness(0, 0, 12, 0);
            content.Children.Add(icon);
            content.Children.Add(text);
            var background = appearance == ControlAppearance.Success ? Color.FromRgb(0x0F, 0x7B, 0x0F) : Color.FromRgb(0xC4, 0x2B, 0x1C);
            var border = new Border
            {
                Background = new SolidColorBrush(background),
                Padding = new Thickness(16, 12, 16, 12),
                CornerRadius = new CornerRadius(4),
                Child = content,
            };
            border.SetValue(TextElement.ForegroundProperty, Brushes.White);
            presenter.Content = border;
            timer.Stop();
            timer.Interval = timeout;
            timer.Start();
        }
    }

    public class ContentDialogService
    {
        private ContentPresenter dialogHost;

        public void SetDialogHost(ContentPresenter host) => dialogHost = host;
    }
}
