/*
 * Page for the shared WiFiDirectViewModel that copies the SSID text and the password into the view
 * model on each change event, and opens with its card expanded.
 */
using Miteren.ViewModels.Pages;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;
using Button = Wpf.Ui.Controls.Button;
using TextBox = Wpf.Ui.Controls.TextBox;
using PasswordBox = Wpf.Ui.Controls.PasswordBox;

namespace Miteren.Views.Pages
{
    public partial class WiFiDirectPage : Page
    {
        private WiFiDirectViewModel viewModel;
        public WiFiDirectPage()
        {
            InitializeComponent();
            viewModel = WiFiDirectViewModel.Instance;
            this.DataContext = viewModel;
            card.IsExpanded = true;
        }
        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast assumes the sender is the Wpf.Ui TextBox; any other sender throws
            // InvalidCastException.
            var box = (TextBox)sender;
            viewModel.SSID = box.Text;
        }
        private void onPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The password is read from the control on each change, so the view model always has
            // the latest entry.
            var box = (PasswordBox)sender;
            viewModel.PASS = box.Password;
        }
    }
}
