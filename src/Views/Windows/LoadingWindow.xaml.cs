/*
 * Code-behind for a Fluent window that only loads its XAML markup.
 */
namespace Miteren.Views.Windows;

/// <summary>
/// LoadingWindow.xaml 的交互逻辑
/// </summary>
public partial class LoadingWindow : Wpf.Ui.Controls.FluentWindow
{
    public LoadingWindow()
    {
        // Builds the XAML-declared content; the constructor does nothing else.
        InitializeComponent();
    }
}
