using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Threading;
using Miteren.Tools;
using Miteren.ViewModels.Pages;

namespace Miteren.Managers;

/// <summary>
/// Connecting covers the time from Start until its result check finishes.
/// </summary>
public enum WiFiStatusType
{
    Up = 0,
    Down = 1,
    Connecting = 2,
}

internal class WiFiDirectManager
{
    public static WiFiStatusType _state = WiFiStatusType.Down;
    private static WiFiDirectViewModel viewModel;
    private static string ssid;
    private static string pass;
    private static bool _needWifiOpen = false;
    /// <summary>
    /// Limits automatic restarts to one every 3 s.
    /// </summary>
    private static DateTime StartRetryWIFITime = DateTime.MinValue;
    /// <summary>
    /// delegate
    /// </summary>
    public delegate void MiteRenWIFI_CallbackDelegate(int value);

    /// <summary>
    /// delegate
    /// </summary>
    public delegate void WIFIPageCallback();

    /// <summary>
    /// c++ dll call to init
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int InitMiteRenWIFI(MiteRenWIFI_CallbackDelegate callback);

    /// <summary>
    /// c++ dll call to start
    /// </summary>
    /// <param name="ssid">ssid</param>
    /// <param name="pass">password</param>
    /// <returns></returns>
    [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool StartMiteRenWIFI(string ssid, string pass);

    /// <summary>
    /// c++ dll call to stop
    /// </summary>
    /// <returns></returns>
    [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool StopMiteRenWIFI();

    /// <summary>
    /// c++ dll call to set ssid
    /// </summary>
    /// <param name="ssid">ssid</param>
    /// <returns>state</returns>
    [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int SetMiteRenWIFISSID(string ssid);

    /// <summary>
    /// c++ dll call to set password
    /// </summary>
    /// <param name="pass">password</param>
    /// <returns>state</returns>
    [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int SetMiteRenWIFIPass(string pass);

    /// <summary>
    /// ssid, value is in viewModel
    /// </summary>
    public static string SSID
    {
        get { return ssid; }
        // Both setters also write to viewModel, which must be assigned before either is used.
        set { ssid = value; viewModel.SSID = value; }
    }
    /// <summary>
    /// password, value is in viewModel
    /// </summary>
    public static string PASS
    {
        get { return pass; }
        set { pass = value; viewModel.PASS = value; }
    }

    /// <summary>
    /// wifi value, value is in viewModel
    /// </summary>
    public static WiFiStatusType Status
    {
        get { return _state; }
        set
        {
            _state = value;
            // Connecting shows as on, the same as Up.
            switch (value)
            {
                case WiFiStatusType.Up:
                    viewModel.Clicked = true;
                    break;
                case WiFiStatusType.Down:
                    viewModel.Clicked = false;
                    break;
                case WiFiStatusType.Connecting:
                    viewModel.Clicked = true;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// initiazation
    /// </summary>
    public static void Initialize()
    {
        ConsoleLogHelper.WriteLine("Initialize Wi-Fi Direct");
        viewModel = WiFiDirectViewModel.Instance;
        var ssid = Properties.Settings.Default.SSID;
        var pass = Properties.Settings.Default.PASS;
        PASS = pass;
        // An empty saved SSID falls back to a name built from the machine name and a random
        // password.
        if (ssid == "")
        {
            SSID = "LL_" + Environment.MachineName;
            PASS = RandomNumberGenerator.GetHexString(12);
        }
        else
        {
            try
            {
                SSID = ssid;
                PASS = pass;
            }
            catch
            {
                SSID = "LL_" + Environment.MachineName;
                PASS = RandomNumberGenerator.GetHexString(12);
            }
        }

        // Starts in auto-retry mode, so a failure shows no warning and the polling loop retries.
        Start(true);
    }

    /// <summary>
    /// viewModel.Clicked is the flag used to determine if wifi has been opened
    /// </summary>
    /// <param name="IsWiFiDirectExist"></param>
    public static void CheckWiFiDirectExist(bool IsWiFiDirectExist)
    {
        // While Connecting, polling leaves the state to Start's own check.
        if (Status == WiFiStatusType.Connecting)
        {
            return;
        }
        else if (IsWiFiDirectExist)
        {
            Status = WiFiStatusType.Up;
        }
        else
        {
            Status = WiFiStatusType.Down;
        }

        // Reopens the hotspot when auto-retry is on and it is down. The flag is cleared before
        // Start(true), which sets it again.
        if (_needWifiOpen && Status == WiFiStatusType.Down)
        {
            // Within 3 s of the last retry this returns with the flag still set, so the next 5 s
            // poll tries again.
            if ((DateTime.Now - StartRetryWIFITime).TotalSeconds < 3)
                return;
            else
                StartRetryWIFITime = DateTime.Now;
            _needWifiOpen = false;
            Start(true);
        }
    }

    /// <summary>
    /// manually open or close wifi
    /// </summary>
    public static void WiFiDirectSwitch()
    {
        // Connecting counts as not down, so the switch calls Stop.
        if (Status == WiFiStatusType.Down)
        {
            Start();
        }
        else
        {
            Stop();
        }
    }

    /// <summary>
    /// start wifi
    /// </summary>
    /// <param name="needWifiOpen">whether to reopen wifi when disconnnected</param>
    public async static void Start(bool needWifiOpen = false)
    {
        ConsoleLogHelper.WriteLine($"Start Wi-Fi direct: [{SSID}]");
        // Does nothing while already Connecting or Up.
        if (Status == WiFiStatusType.Connecting || Status == WiFiStatusType.Up)
        {
            return;
        }
        _needWifiOpen = needWifiOpen;
        // Set before the native call so the polling loop does not overwrite the state.
        Status = WiFiStatusType.Connecting;
        var res = false;
        await Task.Run(() =>
        {
            res = StartMiteRenWIFI(SSID, PASS);
        });
        // Not awaited. It waits 2 s for the interface to come up, and gives up if Stop set Down in
        // the meantime.
        Task.Run(() =>
        {
            Thread.Sleep(2000);
            if (Status == WiFiStatusType.Down)
            {
                return;
            }
            PerformanceManager.CheckWiFiDirectExist();
            // Success needs the native call to return true and an interface that is Up.
            if (res && PerformanceManager.IsWiFiDirectExist)
            {
                ConsoleLogHelper.WriteLine("WiFiDirect up");
                Status = WiFiStatusType.Up;
                // Once up, a manual start also turns on auto-reopen.
                _needWifiOpen = true;

                // SSID and password are saved only after a confirmed start.
                Properties.Settings.Default.PASS = PASS;
                Properties.Settings.Default.SSID = SSID;
                Properties.Settings.Default.Save();
            }
            else
            {
                ConsoleLogHelper.WriteLine("Failed to start Wi-Fi Direct");
                Status = WiFiStatusType.Down;
                // Reads the parameter, not the field: only a manual start shows the warning.
                if (!needWifiOpen)
                {
                    Views.Services.MiteRenService.ShowWarning(LanguageManager.Find("WIFIError"));
                }
            }
        });
    }

    /// <summary>
    /// stop wifi
    /// </summary>
    public async static void Stop()
    {
        // Cleared before stopping so the polling loop does not restart the hotspot.
        _needWifiOpen = false;
        await Task.Run(() =>
        {
            try
            {
                StopMiteRenWIFI();
            }
            catch (Exception e)
            {
                ConsoleLogHelper.WriteError(e.Message);
            }
        });

        // Set to Down even when the native stop threw.
        Status = WiFiStatusType.Down;
        ConsoleLogHelper.WriteLine("WiFiDirect down");
    }

    /// <summary>
    /// restart wifi
    /// </summary>
    public async static void Restart()
    {
        _needWifiOpen = false;
        await Task.Run(() =>
        {
            try
            {
                StopMiteRenWIFI();
            }
            catch (Exception e)
            {
                ConsoleLogHelper.WriteError(e.Message);
            }
        });

        Status = WiFiStatusType.Down;
        ConsoleLogHelper.WriteLine("WiFiDirect down");
        // Status is already Down here, so Start proceeds in manual mode and warns on failure.
        Start();
    }

    /// <summary>
    /// for free
    /// </summary>
    public static void Free()
    {
        // Stop is async void, so Free returns before the native stop finishes.
        Stop();
    }
}
