/*
 * Runs the WPF application's startup and shutdown and keeps it to a single instance. If a pipe
 * connection reaches an instance that is already running, this one shuts down straight away.
 * Otherwise it creates the main window, starts the shared timer, and hands the rest of the setup
 * to a worker thread: pipe server, settings, hardware access, managers, then language and theme.
 * OnExit releases all of this only once the static flag says the setup finished or failed.
 */
using Miteren.Managers;
using Miteren.Properties;
using Miteren.Tools;
using Miteren.Views.Windows;
using System.Windows;
using System.Threading.Tasks;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;
using Application = System.Windows.Application;
using Miteren.Settings;

namespace Miteren;

public partial class App
{
    /// <summary>
    /// This flag gates every cleanup call in OnExit. It is set at the end of Initialize, or in the
    /// catch block after a failure.
    /// </summary>
    private static bool _initialized = false;
    private H.NotifyIcon.TaskbarIcon notifyIcon;

    protected override async void OnStartup(StartupEventArgs e)
    {
        ConsoleLogHelper.InitLog();
        ConsoleLogHelper.WriteLine("try to connect miteren App... ");
        // A true result means another instance answered. This one then quits before any window
        // exists, and the flag stays false, so OnExit frees nothing.
        if (PipeTool.ConnectServer())
        {
            ConsoleLogHelper.WriteLine("miteren is running");
            ConsoleLogHelper.WriteLine("Shutdown");
            Application.Current.Shutdown();
            return;
        }
        ConsoleLogHelper.WriteLine("start miteren ");

        base.OnStartup(e);
        var mainWindow = new MainWindow();
        MainWindow = mainWindow;
        // Passing any argument keeps the main window from being shown at startup.
        if (e.Args.Length == 0)
        {
            Views.Windows.MainWindow.ShowMiteRen();
        }
        // The shared timer ticks on the thread that creates it, so it starts here on the UI thread.
        TickManager.Initialize();
        // Initialize runs on a worker thread, so its UI work has to go through the dispatcher. A
        // failed step is logged, and the cleanup on exit still frees what did start.
        try
        {
            await Task.Run(() => Initialize(e));
        }
        catch (Exception ex)
        {
            ConsoleLogHelper.WriteError(ex.ToString());
            _initialized = true;
        }
    }

    private void Initialize(StartupEventArgs e)
    {
        PipeTool.StartServer();

        MiteRenSetting.Initialize();
        if (MiteRenSetting.Device == MiteRenSetting.DeviceType.Other)
        {
            // This message box is shown from the worker thread and holds up the rest of Initialize
            // until it is closed.
            System.Windows.MessageBox.Show("当前主机并非示例主机，部分功能将被禁用");
        }

        OlsControll.OlsInit();
        ConsoleLogHelper.WriteLine("miteren start");
        InitializeModels();
        // An argument of "1" selects Chinese and "2" selects English. Any other value keeps the
        // stored language, but IsInted is still set and saved.
        if (e.Args.Length > 0)
        {
            MiteRenTools.CheckVirtualDisplay();
            if (e.Args[0] == "1")
            {
                Miteren.Properties.Settings.Default.currentLanguage = (int)ApplicationLanguage.Chinese;
            }
            else if (e.Args[0] == "2")
            {
                Miteren.Properties.Settings.Default.currentLanguage = (int)ApplicationLanguage.English;
            }
            Miteren.Properties.Settings.Default.IsInted = true;
            Miteren.Properties.Settings.Default.Save();
        }
        // Invoke waits for the UI thread, so the flag below is set only after the language and
        // theme have been applied.
        Application.Current.Dispatcher.Invoke(() =>
        {
            LanguageManager.Apply((ApplicationLanguage)Miteren.Properties.Settings.Default.currentLanguage);
            ApplicationThemeManager.Apply((ApplicationTheme)Miteren.Properties.Settings.Default.currentTheme, WindowBackdropType.Mica, true);
        });
        _initialized = true;
    }

    private void InitializeModels()
    {
        TrayManager.Initialize();
        WiFiDirectManager.Initialize();
        PerformanceManager.Initialize();
        KeyBoardManager.Initialize();
        CombinationKeyManager.Initialize();
        FnKeysManager.Initialize();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        if (_initialized)
        {
            PipeTool.Free();
            ConsoleLogHelper.CloseConsole();
            TrayManager.Free();
            WiFiDirectManager.Free();
            CombinationKeyManager.Free();
            FnKeysManager.Free();
            KeyBoardManager.Free();
            PerformanceManager.Free();
            TickManager.Free();
            // The fan goes back to automatic control and LEDs 1 and 2 are turned off before
            // OlsFree releases the hardware access.
            OlsControll.SetFanSpeedAutoMiteren();
            OlsControll.LedOff(1);
            OlsControll.LedOff(2);
            OlsControll.OlsFree();
        }
        base.OnExit(e);
    }
}
