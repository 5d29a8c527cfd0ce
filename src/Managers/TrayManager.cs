using LibreHardwareMonitor.Hardware;
using Miteren.Tools;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Miteren.Managers;

/// <summary>
/// Wraps the native tray library. Its message loop runs on a pool thread started by Initialize.
/// </summary>
internal class TrayManager
{
    /// <summary>
    /// delegate
    /// </summary>
    public delegate void Tray_CallbackFunc();

    /// <summary>
    /// c++ dll call, for test
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int sum(int a, int b);

    /// <summary>
    /// create tray icon
    /// </summary>
    /// <param name="appName">name</param>
    /// <param name="iconPath">iconpath</param>
    /// <param name="leftCallback">left click call back</param>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CreateTrayInstance(string appName, string iconPath, Tray_CallbackFunc leftCallback);

    /// <summary>
    /// init tray icon
    /// </summary>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void InitTray();

    /// <summary>
    /// show tray icon
    /// </summary>
    /// <param name="blocking">whether blocking</param>
    /// <returns></returns>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int LoopTray(int blocking);

    /// <summary>
    /// update tray icon
    /// </summary>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void UpdateTray();

    /// <summary>
    /// exit tray icon
    /// </summary>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ExitTray();

    /// <summary>
    /// add menu to tray
    /// </summary>
    /// <param name="menuId">menuid</param>
    /// <param name="menuName">menuname</param>
    /// <param name="menuCallback">menu clicked call back</param>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void AddTrayMenu(string menuId, string menuName, Tray_CallbackFunc menuCallback);


    /// <summary>
    /// change tray tooltip
    /// </summary>
    /// <param name="newTooltip">tooltip</param>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ChangeTraytooltip(string newTooltip);

    /// <summary>
    /// change tray menu text
    /// </summary>
    /// <param name="menuId">menuid</param>
    /// <param name="newText">newtext</param>
    [DllImport("LibTray.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ChangeTrayMenuText(string menuId, string newText);

    private static bool isrunning = false;
    private static bool languageChanged = false;

    /// <summary>
    /// These delegates stay in static fields so the GC cannot collect them while native code holds
    /// their function pointers.
    /// </summary>
    private static Tray_CallbackFunc leftCallback;
    private static Tray_CallbackFunc openCallback;
    private static Tray_CallbackFunc exitCallback;

    /// <summary>
    /// initialize tray icon
    /// </summary>
    public static void Initialize()
    {
        // CreateTray loops until Free, so it gets its own task; a failure to create the tray is
        // logged.
        Task.Run(() =>
        {
            CreateTray();
        }).ContinueWith(t => ConsoleLogHelper.WriteError(t.Exception.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        // Language changes only set a flag. The tray loop applies the new text on its own thread.
        LanguageManager.Changed += LanguageChanged;
    }

    /// <summary>
    /// tray just change prop named languageChanged value
    /// </summary>
    /// <param name="currentLanguage"></param>
    private static void LanguageChanged(ApplicationLanguage currentLanguage)
    {
        languageChanged = true;
    }

    /// <summary>
    /// create tray icon
    /// </summary>
    private static void CreateTray()
    {
        var title = LanguageManager.Find("Title");
        var iconPath = Settings.MiteRenSetting.Root + "miteren.ico";
        var menuOpen = LanguageManager.Find("NotifyIconOpen");
        var menuExit = LanguageManager.Find("NotifyIconExit");

        leftCallback = Views.Windows.MainWindow.ShowHideMiteren;
        openCallback = Views.Windows.MainWindow.ShowMiteRen;
        exitCallback = Views.Windows.MainWindow.Exit;

        // Order: create the instance, add menu items, then InitTray.
        CreateTrayInstance(title, iconPath, leftCallback);
        // Menu ids match the resource keys, so the language update can pass the same id to
        // ChangeTrayMenuText.
        AddTrayMenu("NotifyIconOpen", menuOpen, openCallback);
        AddTrayMenu("L1", "-", null);
        AddTrayMenu("NotifyIconExit", menuExit, exitCallback);
        InitTray();
        isrunning = true;

        int blocking = 0;
        while (isrunning)
        {
            try
            {
                if (languageChanged)
                {
                    // Cleared before the texts are read, so a change made meanwhile is applied on
                    // the next pass.
                    languageChanged = false;
                    title = LanguageManager.Find("Title");
                    menuOpen = LanguageManager.Find("NotifyIconOpen");
                    menuExit = LanguageManager.Find("NotifyIconExit");
                    ChangeTraytooltip(title);
                    ChangeTrayMenuText("NotifyIconOpen", menuOpen);
                    ChangeTrayMenuText("NotifyIconExit", menuExit);
                    UpdateTray();
                }
                // LoopTray's result becomes the next blocking argument. A result of 0 leads to a 1
                // s sleep, so language changes appear within about a second.
                blocking = LoopTray(blocking);
                if (blocking == 0)
                {
                    Thread.Sleep(1000);
                }
            }
            catch { break; }
        }
        // Reached when Free clears isrunning or when any call in the loop throws.
        ExitTray();
    }

    /// <summary>
    /// use for test
    /// </summary>
    public static void Test()
    {
        ConsoleLogHelper.WriteLine("test");
    }

    /// <summary>
    /// free tray
    /// </summary>
    public static void Free()
    {
        // Only clears the flag. The tray exits on the loop's next pass.
        isrunning = false;
    }
}
