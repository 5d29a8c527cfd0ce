/*
 * Exposes one shared view model for the performance page: live readings (CPU and GPU usage,
 * temperature, CPU power, fan speed), TDP and four fan values loaded from and written back to
 * application settings, and the power-mode selection. Selecting a mode goes from the generated
 * command through the pm setter into the static PerformanceManager.pm, then flips paired
 * visibility flags so the view can mark the active mode's button. TDP and fan values start from
 * settings, and every later change is copied back into the same settings object.
 */
namespace Miteren.ViewModels.Pages;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Miteren.Managers;
using Miteren.Tools;
using System.Windows;

public partial class PerformanceViewModel : ViewModel
{
    /// <summary>
    /// Created lazily on first access to Instance; the constructor is private, so this is the only
    /// way to get the object.
    /// </summary>
    private static PerformanceViewModel instance;
    public static PerformanceViewModel Instance
    {
        get
        {
            instance ??= new PerformanceViewModel();
            return instance;
        }
    }

    [ObservableProperty]
    private double _cpuUsage;

    [ObservableProperty]
    private double _gpuUsage;

    [ObservableProperty]
    private double _temperature;

    [ObservableProperty]
    private double _cpuPower;

    [ObservableProperty]
    private double _fanSpeed;

    [ObservableProperty]
    private Visibility _buttonSilentVisibility;

    [ObservableProperty]
    private Visibility _buttonSilentBGVisibility;

    [ObservableProperty]
    private Visibility _buttonSmartVisibility;

    [ObservableProperty]
    private Visibility _buttonSmartBGVisibility;

    /// <summary>
    /// Starts Hidden, unlike the other flags, which keep the enum default until pm is first set.
    /// </summary>
    [ObservableProperty]
    private Visibility _buttonPerformanceVisibility = Visibility.Hidden;

    [ObservableProperty]
    private Visibility _buttonPerformanceBGVisibility;

    [ObservableProperty]
    private int _tdpPower;

    [ObservableProperty]
    private int _tdpNoPower;

    [ObservableProperty]
    private int _fan1;

    [ObservableProperty]
    private int _fan2;

    [ObservableProperty]
    private int _fan3;

    [ObservableProperty]
    private int _fan4;

    /// <summary>
    /// Assigns backing fields rather than properties, so the OnXxxChanged handlers do not fire and
    /// nothing is written back to settings during load.
    /// </summary>
    private PerformanceViewModel()
    {
        _tdpPower = Properties.Settings.Default.tdp_power;
        _tdpNoPower = Properties.Settings.Default.tdp_nopower;

        _fan1 = Properties.Settings.Default.fan1;
        _fan2 = Properties.Settings.Default.fan2;
        _fan3 = Properties.Settings.Default.fan3;
        _fan4 = Properties.Settings.Default.fan4;
    }

    /// <summary>
    /// The toolkit generates a ModelButtonClickedCommand from this method, dropping the "On"
    /// prefix, with the clicked PowerMode as its parameter.
    /// </summary>
    [RelayCommand]
    private void OnModelButtonClicked(PowerMode pm)
    {
        ConsoleLogHelper.WriteLine(pm.ToString());

        this.pm = pm;
    }

    /// <summary>
    /// Holds no state of its own; reads and writes go to PerformanceManager.pm, and reading raises
    /// no change notification.
    /// </summary>
    public PowerMode pm
    {
        get => PerformanceManager.pm;
        set
        {
            PerformanceManager.pm = value;
            // Each mode has a button and a background flag that are always opposite. For example,
            // setting Smart hides the Smart button and shows its background, while the other two
            // buttons show and their backgrounds hide.
            ButtonPerformanceVisibility = pm == PowerMode.Professional ? Visibility.Hidden : Visibility.Visible;
            ButtonPerformanceBGVisibility = pm == PowerMode.Professional ? Visibility.Visible : Visibility.Hidden;

            ButtonSmartVisibility = pm == PowerMode.Smart ? Visibility.Hidden : Visibility.Visible;
            ButtonSmartBGVisibility = pm == PowerMode.Smart ? Visibility.Visible : Visibility.Hidden;

            ButtonSilentVisibility = pm == PowerMode.Silent ? Visibility.Hidden : Visibility.Visible;
            ButtonSilentBGVisibility = pm == PowerMode.Silent ? Visibility.Visible : Visibility.Hidden;
        }
    }

    /// <summary>
    /// These handlers copy the new value into Settings.Default but do not call Save here.
    /// </summary>
    partial void OnTdpPowerChanged(int oldValue, int newValue)
    {
        Properties.Settings.Default.tdp_power = newValue;
    }

    partial void OnTdpNoPowerChanged(int oldValue, int newValue)
    {
        Properties.Settings.Default.tdp_nopower = newValue;
    }

    partial void OnFan1Changed(int oldValue, int newValue)
    {
        Properties.Settings.Default.fan1 = newValue;
    }

    partial void OnFan2Changed(int oldValue, int newValue)
    {
        Properties.Settings.Default.fan2 = newValue;
    }

    partial void OnFan3Changed(int oldValue, int newValue)
    {
        Properties.Settings.Default.fan3 = newValue;
    }

    partial void OnFan4Changed(int oldValue, int newValue)
    {
        Properties.Settings.Default.fan4 = newValue;
    }

}
