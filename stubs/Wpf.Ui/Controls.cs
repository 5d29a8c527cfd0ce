// Stand-in for the WPF-UI library (Wpf.Ui), which NuGet does not serve here: the controls Miteren names
// in its C# and XAML, each mapped onto WPF's own controls and working for real.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]

namespace Wpf.Ui.Controls
{
    public enum WindowBackdropType
    {
        None,
        Mica,
    }

    public enum ControlAppearance
    {
        Success,
        Danger,
    }

    public enum SymbolRegular
    {
        Checkmark28,
        Warning28,
    }

    public interface INavigationAware
    {
        Task OnNavigatedToAsync();

        Task OnNavigatedFromAsync();
    }

    /// <summary>
    /// A plain Window with no custom chrome or backdrop, unlike WPF-UI's FluentWindow.
    /// </summary>
    public class FluentWindow : Window
    {
    }

    /// <summary>
    /// Only a label: it has none of the minimize, maximize and close buttons of WPF-UI's TitleBar.
    /// </summary>
    public class TitleBar : Label
    {
    }

    /// <summary>
    /// Takes the control brush, so the theme reaches it.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        public Button()
        {
            SetResourceReference(BackgroundProperty, SystemColors.ControlBrushKey);
        }
    }

    public class TextBlock : System.Windows.Controls.TextBlock
    {
    }

    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    public class CardControl : GroupBox
    {
    }

    public class CardExpander : Expander
    {
    }

    /// <summary>
    /// Shows as a check box rather than a sliding switch.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
    }

    public class SnackbarPresenter : ContentControl
    {
    }

    public class SymbolIcon : System.Windows.Controls.TextBlock
    {
        /// <summary>
        /// Draws a text character where WPF-UI uses its Fluent icon font, and every symbol but
        /// Checkmark28 gives the warning sign.
        /// </summary>
        public SymbolIcon(SymbolRegular symbol, double fontSize)
        {
            Text = symbol == SymbolRegular.Checkmark28 ? "\u2714" : "\u26A0";
            FontSize = fontSize;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }

    /// <summary>
    /// A menu page entry: picking it shows its page in the NavigationView that holds it.
    /// </summary>
    public class NavigationViewItem : Button
    {
        public Type TargetPageType { get; set; }

        public NavigationViewItem()
        {
            HorizontalContentAlignment = HorizontalAlignment.Left;
            Padding = new Thickness(12, 8, 12, 8);
            Margin = new Thickness(0, 2, 0, 2);
        }
    }

    /// <summary>
    /// Menu items on the left, the current page on the right; NavigateWithHierarchy keeps the way back
    /// for GoBack, Navigate starts afresh.
    /// </summary>
    [ContentProperty(nameof(MenuItems))]
    public class NavigationView : DockPanel
    {
        private readonly StackPanel menu = new() { Width = 200, Margin = new Thickness(8) };
        private readonly Frame frame = new() { NavigationUIVisibility = NavigationUIVisibility.Hidden };
        private readonly Stack<Type> history = new();
        private Type current;

        public NavigationView()
        {
            SetDock(menu, Dock.Left);
            Children.Add(menu);
            Children.Add(frame);
            // Pages are created anew on every navigation, so the frame keeps no journal of them.
            frame.Navigated += (sender, e) => frame.RemoveBackEntry();
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                if (e.OriginalSource is NavigationViewItem item)
                    Navigate(item.TargetPageType);
            }));
        }

        public UIElementCollection MenuItems => menu.Children;

        public bool Navigate(Type pageType)
        {
            history.Clear();
            return Show(pageType);
        }

        public bool NavigateWithHierarchy(Type pageType)
        {
            if (current != null)
                history.Push(current);
            return Show(pageType);
        }

        public bool GoBack() => history.Count > 0 && Show(history.Pop());

        private bool Show(Type pageType)
        {
            if (pageType == null)
                return false;
            current = pageType;
            var page = (FrameworkElement)Activator.CreateInstance(pageType);
            // A frame passes no inherited values to its page, so the page takes the theme's text brush.
            page.SetResourceReference(TextElement.ForegroundProperty, SystemColors.WindowTextBrushKey);
            return frame.Navigate(page);
        }
    }

    /// <summary>
    /// Shows its items in a row; clicking one runs Command with that item.
    /// </summary>
    public class BreadcrumbBar : ItemsControl
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(BreadcrumbBar));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public BreadcrumbBar()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => false;

        protected override DependencyObject GetContainerForItemOverride() => new Button();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var button = (Button)element;
            button.Margin = new Thickness(0, 0, 8, 0);
            button.Padding = new Thickness(8, 2, 8, 2);
            button.Command = Command;
            button.CommandParameter = item;
        }
    }

    /// <summary>
    /// A modal dialog showing Title and Content with an OK button.
    /// </summary>
    public class MessageBox : Window
    {
        /// <summary>
        /// Blocks inside ShowDialog and returns a task that has already finished. WPF-UI's task
        /// finishes only when the dialog closes and carries the button result.
        /// </summary>
        public Task ShowDialogAsync()
        {
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new System.Windows.Controls.TextBlock { Text = Content?.ToString(), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
            var ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, MinWidth = 80, Margin = new Thickness(0, 16, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => Close();
            panel.Children.Add(ok);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (Application.Current?.MainWindow is { IsVisible: true } owner && owner != this)
                Owner = owner;
            ShowDialog();
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Value follows the typed text (empty or not a number gives null) and stays within
    /// Minimum and Maximum.
    /// </summary>
    public class NumberBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double?), typeof(NumberBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((NumberBox)d).ShowValue(), (d, v) => ((NumberBox)d).Clamp((double?)v)));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumberBox),
                new PropertyMetadata(double.MinValue, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumberBox),
                new PropertyMetadata(double.MaxValue, (d, e) => d.CoerceValue(ValueProperty)));

        private bool typing;

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        private double? Clamp(double? value) => value is double v ? Math.Min(Math.Max(v, Minimum), Maximum) : null;

        private void ShowValue()
        {
            if (!typing)
                Text = Value?.ToString() ?? "";
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            typing = true;
            SetCurrentValue(ValueProperty, double.TryParse(Text, out var v) ? v : (double?)null);
            typing = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            ShowValue();
        }
    }

    /// <summary>
    /// WPF's sealed PasswordBox inside a control whose Password can be bound.
    /// </summary>
    public class PasswordBox : ContentControl
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordBox),
                new PropertyMetadata("", (d, e) => ((PasswordBox)d).ShowPassword()));

        public static readonly RoutedEvent PasswordChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(PasswordChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PasswordBox));

        private readonly System.Windows.Controls.PasswordBox box = new();

        public PasswordBox()
        {
            Content = box;
            box.PasswordChanged += (sender, e) =>
            {
                SetCurrentValue(PasswordProperty, box.Password);
                RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
            };
        }

        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        public event RoutedEventHandler PasswordChanged
        {
            add => AddHandler(PasswordChangedEvent, value);
            remove => RemoveHandler(PasswordChangedEvent, value);
        }

        private void ShowPassword()
        {
            if (box.Password != (Password ?? ""))
                box.Password = Password ?? "";
        }
    }

    /// <summary>
    /// A ring filled clockwise to Progress percent.
    /// </summary>
    public class ProgressRing : FrameworkElement
    {
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register(nameof(Progress), typeof(double), typeof(ProgressRing),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public ProgressRing()
        {
            Width = 80;
            Height = 80;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            const double thickness = 8;
            var radius = (Math.Min(ActualWidth, ActualHeight) - thickness) / 2;
            if (radius <= 0 || Progress <= 0)
                return;
            var angle = Math.Min(Progress, 99.99) / 100 * 2 * Math.PI;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                context.ArcTo(new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle)),
                    new Size(radius, radius), 0, angle > Math.PI, SweepDirection.Clockwise, true, false);
            }
            drawingContext.DrawGeometry(null, new Pen(Brushes.DodgerBlue, thickness), geometry);
        }
    }
}
