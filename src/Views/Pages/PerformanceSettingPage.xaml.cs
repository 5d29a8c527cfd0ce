/*
 * Lets the user edit two TDP limits, one for power on and one for power off, and four fan values.
 * The two limit boxes are bounded by configured ranges, and all six values are saved through
 * PerformanceManager with a notice of the result.
 */
using Wpf.Ui.Controls;
using Miteren.Managers;
using Miteren.Settings;
using NumberBox = Wpf.Ui.Controls.NumberBox;
using PageViewModels = Miteren.ViewModels.Pages;
using Miteren.Views.Services;

namespace Miteren.Views.Pages
{
    /// <summary>
    /// PerformanceSettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceSettingPage : System.Windows.Controls.Page
    {
        public PerformanceSettingPage()
        {
            // Set before InitializeComponent so the bindings created while the XAML loads find the
            // view model at once.
            DataContext = PageViewModels.PerformanceViewModel.Instance;
            InitializeComponent();
            TdpPower.Maximum = MiteRenSetting.PerformanceMaxTdpPowerOn;
            TdpPower.Minimum = MiteRenSetting.PerformanceMinTdp;
            TdpNoPower.Maximum = MiteRenSetting.PerformanceMaxTdpPowerOff;
            TdpNoPower.Minimum = MiteRenSetting.PerformanceMinTdp;
            // Shows each range beside its box; for example, a minimum of 5 and a maximum of 30
            // give "( 5-30 )".
            TdpAreaPowerOn.Content = $"( {TdpPower.Minimum}-{TdpPower.Maximum} )";
            TdpAreaPowerOff.Content = $"( {TdpNoPower.Minimum}-{TdpNoPower.Maximum} )";
        }

        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Value is nullable, so an empty box throws here and lands in the catch.
                // Fractional values are truncated by the int cast, so 15.7 saves as 15.
                PerformanceManager.ChangeSettingValues(
                    (int)TdpPower.Value.Value,
                    (int)TdpNoPower.Value.Value,
                    (int)Fan1.Value.Value,
                    (int)Fan2.Value.Value,
                    (int)Fan3.Value.Value,
                    (int)Fan4.Value.Value
                );
                MiteRenService.ShowSuccess(LanguageManager.Find("ParamSaved"));
            }
            catch (System.Exception ex)
            {
                Tools.ConsoleLogHelper.WriteError(ex.Message);
                MiteRenService.ShowWarning(LanguageManager.Find("paramError"));
            }
        }

        private void DefaultButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PerformanceManager.RecoverSettingValuesToDefault();
        }
    }
}
