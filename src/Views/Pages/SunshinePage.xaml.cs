/*
 * Page for the shared SunshineViewModel. It seeds the view model's Clicked from a saved startup
 * setting, opens a local web address in the default browser, and pushes the hardware id text into
 * the view model on every edit.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Miteren.ViewModels.Pages;
using Miteren.ViewModels.Windows;
using Wpf.Ui.Controls;
using MessageBox = System.Windows.MessageBox;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace Miteren.Views.Pages
{
    public partial class SunshinePage : Page
    {
        private SunshineViewModel viewModel;
        public SunshinePage()
        {
            InitializeComponent();
            viewModel = SunshineViewModel.Instance;
            this.DataContext = viewModel;
            // The saved setting overwrites Clicked each time this page is constructed.
            viewModel.Clicked = Settings.MiteRenSetting.IsOpenVirtualScreenWhenStart;


        }


        private void ButtonOpenSunshine_Click(object sender, RoutedEventArgs e)
        {
            const string url = "https://localhost:47990/";

            try
            {
                // 使用默认浏览器打开 URL
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            } catch (System.Exception ex)
            {
                // Any launch failure is reported in a message box instead of ending the app.
                MessageBox.Show("An error occurred: " + ex.Message);
            }
        }


        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            var box = (TextBox)sender;
            viewModel.VirtualDisplayHardwareId = box.Text;
        }
    }
}
