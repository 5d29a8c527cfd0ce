/*
 * Runs the background control of fan speed and CPU power limit. Initialize loads the saved
 * PowerMode, builds the fan curve and limits through CheckSetting, and opens the hardware monitor.
 * RunTasks then starts seven tasks that loop while IsRunning: they rebuild the monitor, read
 * sensors, check Wi-Fi Direct, read and set fan speed, apply the TDP and force garbage collection.
 * These tasks share static fields and take lockObject for each step. Code that changes the mode,
 * the settings or the power source sets _needChangeTdp, and TickThread applies the limit at most
 * once a second.
 */
using Miteren.Tools;
using LibreHardwareMonitor.Hardware;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Threading;
using Miteren.Settings;
using Miteren.ViewModels.Pages;
using System.Linq;

namespace Miteren.Managers;

/// <summary>
/// The numeric values are what is saved in the powerMode setting and cast back in Initialize, so
/// they must stay stable.
/// </summary>
public enum PowerMode
{
    Smart = 0,
    Professional = 1,
    Silent = 2,
}

internal partial class PerformanceManager
{
    /// <summary>
    /// Set by sensor checks and by mode and setting changes; only TickThread clears it, after
    /// applying the limit.
    /// </summary>
    private static bool _needChangeTdp = false;
    private static UpdateVisitor visitor = new();
    /// <summary>
    /// Serializes every loop step, CheckSetting and the close in Free.
    /// </summary>
    public static object lockObject = new();
    /// <summary>
    /// Set by RunTasks and cleared by Free; each loop tests it before every pass.
    /// </summary>
    public static bool IsRunning = false;
    private static PerformanceViewModel viewModel;
    /// <summary>
    /// Refilled by each CheckWiFiDirectExist call.
    /// </summary>
    private static NetworkInterface[] networkInterfaces;
    /// <summary>
    /// These fields and fs and speedData are working values of CheckComputerFanSpeed and matter
    /// only within one call.
    /// </summary>
    private static double dfs;
    private static double delta;
    private static double dt;
    private static int fs;
    private static byte speedData;

    /// <summary>
    /// Initialize writes this backing value directly, so loading the saved mode does not save it
    /// again or rebuild the settings.
    /// </summary>
    private static PowerMode _pm
    {
        get;
        set;
    }

    /// <summary>
    /// determines how the fan speed and TDP are controlled
    /// </summary>
    public static PowerMode pm
    {
        get { return _pm; }
        set
        {
            // Assigning the current mode again does nothing: there is no save, rebuild or reapply.
            if (value != _pm)
            {
                _pm = value;
                Properties.Settings.Default.powerMode = (int)value;
                Properties.Settings.Default.Save();
                // Rebuilds the fan curve and limits for the new mode while holding the loops'
                // lock.
                CheckSetting();
                // Flagged after the rebuild, so TickThread never applies the old mode's limits.
                _needChangeTdp = true;
                PerformanceViewModel.Instance.pm = value;
            }
        }
    }

    /// <summary>
    /// check if WiFi Direct / Hosted network exists
    /// </summary>
    public static bool IsWiFiDirectExist { get; private set; } = false;


    /// <summary>
    /// PerformanceManager initialization entry
    /// </summary>
    public static void Initialize()
    {
        ConsoleLogHelper.WriteLine("Initialize PerformanceManager");
        viewModel = PerformanceViewModel.Instance;
        IsWiFiDirectExist = false;
        _pm = (PowerMode)Properties.Settings.Default.powerMode;
        viewModel.pm = _pm;
        // The curve and limits are built before any loop starts, and the flag makes TickThread
        // apply the limit on its first pass.
        CheckSetting();
        _needChangeTdp = true;


        // Opened before the loops start, so the first sensor pass has a computer to read.
        CreateHardwareComputer();
        RunTasks();
    }
    /// <summary>
    /// The smoothed fan duty in percent. A value of 0 means it is unseeded, so the next
    /// CheckComputerFanSpeed seeds it from the measured speed, and this also happens again whenever
    /// it eases back down to 0.
    /// </summary>
    private static double curFanSpeed = 0;

    /// <summary>
    /// Every loop takes lockObject, so only one of their steps runs at a time. Clearing IsRunning
    /// ends each loop after its current sleep.
    /// </summary>
    private static void RunTasks()
    {
        // Set before the tasks start so that no loop exits on its first test.
        IsRunning = true;
        // Each loop runs on its own pool task and blocks in Thread.Sleep between passes.
        Task.Run(() =>
        {
            CreateHardwareComputerThread();
        });
        Task.Run(() =>
        {
            UpdateHardwareDataThread();
        });
        Task.Run(() =>
        {
            UpdateWiFiDirectStateThread();
        });
        Task.Run(() =>
        {
            UpdateFanSpeedThread();
        });
        Task.Run(() =>
        {
            SetFanSpeedThread();
        });
        Task.Run(() =>
        {
            TickThread();
        });
        Task.Run(() =>
        {
            GCThread();
        });
    }

    private static void CreateHardwareComputerThread()
    {
        while (IsRunning)
        {
            // It sleeps first, so the computer opened by Initialize is used for 30 seconds before
            // the first rebuild.
            Thread.Sleep(30000);
            lock (lockObject)
            {
                // Free may have run during the sleep; then no new computer is opened.
                if (IsRunning)
                    CreateHardwareComputer();
            }
        }
    }

    private static void UpdateHardwareDataThread()
    {
        while (IsRunning)
        {
            lock (lockObject)
            {
                UpdateHardwareData();
            }
            Thread.Sleep(1000);
        }
    }
    private static void UpdateWiFiDirectStateThread()
    {
        while (IsRunning)
        {
            lock (lockObject)
            {
                // The scan result is handed to WiFiDirectManager, which updates its status and may
                // start the network again, all under the same lock.
                CheckWiFiDirectExist();
                WiFiDirectManager.CheckWiFiDirectExist(IsWiFiDirectExist);
            }
            Thread.Sleep(5000);
        }
    }

    private static void UpdateFanSpeedThread()
    {
        while (IsRunning)
        {
            lock (lockObject)
            {
                // The measured speed is shown in the view model; CheckComputerFanSpeed uses it
                // only to seed curFanSpeed.
                viewModel.FanSpeed = OlsControll.ReadFanSpeedMiteren();
            }
            Thread.Sleep(1000);
        }
    }

    private static void SetFanSpeedThread()
    {
        while (IsRunning)
        {
            lock (lockObject)
            {
                // Once Free holds the lock, no manual speed is written any more.
                if (IsRunning)
                    CheckComputerFanSpeed();
            }
            Thread.Sleep(1000);
        }
        // Runs only after IsRunning is cleared, handing the fan back to automatic control.
        OlsControll.SetFanSpeedAutoMiteren();
    }

    private static void GCThread()
    {
        while (IsRunning)
        {
            lock (lockObject)
            {
                // A full collection is forced once a minute, between the other loops' steps.
                GC.Collect();
            }
            Thread.Sleep(60000);
        }
    }


    private static void TickThread()
    {
        while (IsRunning)
        {

            lock (lockObject)
            {
                if (_needChangeTdp)
                {
                    // The limit is applied at most once per second, however many times the flag
                    // was set since the last pass.
                    ChangeComputerTDP();
                    _needChangeTdp = false;
                }
            }
            Thread.Sleep(1000);
        }
    }

    public static void CheckWiFiDirectExist()
    {
        networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        IsWiFiDirectExist = false;
        foreach (var networkInterface in networkInterfaces)
        {
            // A match needs both a description containing "Wi-Fi Direct" and an interface that is
            // Up; the first match ends the scan.
            if (networkInterface.Description.Contains("Wi-Fi Direct") &&
                networkInterface.OperationalStatus == OperationalStatus.Up)
            {
                IsWiFiDirectExist = true;
                return;
            }
        }
    }

    private static void ChangeComputerTDP()
    {
        // Picks the limit for the power source that UpdateHardwareData last detected, and logs the
        // CLI output.
        if (_isPowerConnected)
            ConsoleLogHelper.WriteLine(RunCLI.setTDP(_TdpPower));
        else
            ConsoleLogHelper.WriteLine(RunCLI.setTDP(_TdpNoPower));
    }

    #region Fan
    /// <summary>
    /// The index of the curve segment that holds the current temperature; it is recomputed on every
    /// call.
    /// </summary>
    private static int _FanState = 0;

    private static void CheckComputerFanSpeed()
    {
        viewModel ??= PerformanceViewModel.Instance;

        if (curFanSpeed == 0)
        {
            // 7200 RPM is treated as 50, so a reading of 3600 RPM seeds 25.
            curFanSpeed = (float)(viewModel.FanSpeed / 7200.0 * 50);
            curFanSpeed = Math.Round(curFanSpeed);
        }

        // Moves _FanState to the last curve point below the current temperature, or point 0.
        _FanState = 0;
        // With points 40, 50, 60 and a temperature of 55, the loop breaks at index 2 and _FanState
        // ends at 1.
        for (int i = 0; i < MiteRenSetting.Temperatures.Length; i++)
        {
            if (MiteRenSetting.Temperatures[i] >= viewModel.Temperature)
            {
                break;
            }
            _FanState = i;
        }

        double speed = _FanSpeeds[_FanState];
        // The last point has no next point, so at or above it the speed stays flat at that point's
        // value.
        if (_FanState < MiteRenSetting.Temperatures.Length - 1)
        {
            dt = 0;
            // When two neighbouring points are equal, dt stays 0 and the speed is that point's
            // value, which avoids a division by zero.
            if (MiteRenSetting.Temperatures[_FanState + 1] -
                MiteRenSetting.Temperatures[_FanState] != 0)
            {
                dt = (viewModel.Temperature -
                      MiteRenSetting.Temperatures[_FanState]) /
                     (MiteRenSetting.Temperatures[_FanState + 1] -
                      MiteRenSetting.Temperatures[_FanState]);
            }

            // Continuing the example with speeds 40 and 50: dt is 0.5, dfs is 5 and speed is 45.
            dfs = dt * (_FanSpeeds[_FanState + 1] - _FanSpeeds[_FanState]);
            speed = speed + dfs;
        }

        speed = Math.Round(speed);

        delta = speed - curFanSpeed;
        // A gap under 1 is taken whole, and a larger gap moves a fifth of the way each second, so
        // going from 30 toward 45 gives 33 next.
        if (Math.Abs(delta) < 1)
        {
            curFanSpeed += delta;
        }
        else
        {
            curFanSpeed += delta / 5.0;
        }

        // The value is truncated toward zero and then clamped to the range 0 to 100.
        fs = (int)curFanSpeed;
        fs = Math.Min(fs, 100);
        fs = Math.Max(fs, 0);

        // 100 maps to 184 and 50 maps to 92, and integer division truncates.
        speedData = (byte)(fs * 184 / 100);

        OlsControll.SetFanSpeedMiteren(speedData);
    }

    /// <summary>
    /// The six default curve points. Smart replaces the whole array, while Professional and Silent
    /// overwrite indices 0 to 4 in place, so index 5 keeps whatever the array held before.
    /// </summary>
    private static int[] _FanSpeeds = new int[6] { 0, 40, 50, 60, 70, 100 };

    #endregion

    #region Tdp

    /// <summary>
    /// The limits for charger and battery; CheckSetting fills them and _isPowerConnected picks one.
    /// </summary>
    private static int _TdpPower = 0;
    private static int _TdpNoPower = 0;

    #endregion

    private static void CheckSetting()
    {
        // The lock keeps the loops from reading a curve that is only half rebuilt.
        lock (lockObject)
        {
            switch (_pm)
            {
                case PowerMode.Smart:
                    {
                        // ToArray makes a copy, so later in-place edits leave the stored setting
                        // unchanged.
                        _FanSpeeds = MiteRenSetting.AutoFanSpeed.ToArray();
                        _TdpPower = MiteRenSetting.AutoTdpPower;
                        _TdpNoPower = MiteRenSetting.AutoTdpNoPower;
                        break;
                    }

                case PowerMode.Professional:
                    {

                        // Point 0 never exceeds the automatic curve's first point: with Fan1 at 30
                        // and an automatic value of 20, it is 20.
                        _FanSpeeds[0] = Math.Min(viewModel.Fan1, MiteRenSetting.AutoFanSpeed[0]);
                        _FanSpeeds[1] = viewModel.Fan1;
                        _FanSpeeds[2] = viewModel.Fan2;
                        _FanSpeeds[3] = viewModel.Fan3;
                        _FanSpeeds[4] = viewModel.Fan4;

                        _TdpPower = viewModel.TdpPower;
                        _TdpNoPower = viewModel.TdpNoPower;
                        break;
                    }

                case PowerMode.Silent:
                    {
                        _FanSpeeds[0] = MiteRenSetting.SilentFanSpeed;
                        _FanSpeeds[1] = MiteRenSetting.SilentFanSpeed;
                        _FanSpeeds[2] = MiteRenSetting.SilentFanSpeed;
                        _FanSpeeds[3] = MiteRenSetting.SilentFanSpeed;
                        _FanSpeeds[4] = MiteRenSetting.SilentFanSpeed;

                        _TdpPower = MiteRenSetting.SilentTdpPower;
                        _TdpNoPower = MiteRenSetting.SilentTdpNoPower;
                        break;
                    }
            }
            // Points 1 to 4 are forced to be non-decreasing, so 50, 40, 60, 55 becomes 50, 50, 60,
            // 60. Points 0 and 5 are not adjusted.
            _FanSpeeds[2] = Math.Max(_FanSpeeds[1], _FanSpeeds[2]);
            _FanSpeeds[3] = Math.Max(_FanSpeeds[2], _FanSpeeds[3]);
            _FanSpeeds[4] = Math.Max(_FanSpeeds[3], _FanSpeeds[4]);

            ConsoleLogHelper.WriteLine(
                $"{pm}:[{_FanSpeeds[0]},{_FanSpeeds[1]},{_FanSpeeds[2]},{_FanSpeeds[3]},{_FanSpeeds[4]}]");
        }
    }

    /// <summary>
    /// change settings
    /// </summary>
    /// <param name="tdpPower"></param>
    /// <param name="tdpNoPower"></param>
    /// <param name="fan1"></param>
    /// <param name="fan2"></param>
    /// <param name="fan3"></param>
    /// <param name="fan4"></param>
    public static void ChangeSettingValues(int tdpPower, int tdpNoPower, int fan1, int fan2, int fan3, int fan4)
    {
        viewModel ??= PerformanceViewModel.Instance;
        viewModel.Fan1 = fan1;
        viewModel.Fan2 = fan2;
        viewModel.Fan3 = fan3;
        viewModel.Fan4 = fan4;
        viewModel.TdpPower = tdpPower;
        viewModel.TdpNoPower = tdpNoPower;

        Properties.Settings.Default.Save();
        // In Professional mode CheckSetting reads these view model values, so they must be stored
        // first.
        CheckSetting();

        // Only Professional uses these limits, so other modes skip the reapply.
        if (_pm == PowerMode.Professional)
        {
            _needChangeTdp = true;
        }
    }

    /// <summary>
    /// recover settings
    /// </summary>
    public static void RecoverSettingValuesToDefault()
    {
        viewModel ??= PerformanceViewModel.Instance;
        // The defaults come from points 1 to 4 of the automatic curve, and CheckSetting derives
        // point 0.
        viewModel.Fan1 = MiteRenSetting.AutoFanSpeed[1];
        viewModel.Fan2 = MiteRenSetting.AutoFanSpeed[2];
        viewModel.Fan3 = MiteRenSetting.AutoFanSpeed[3];
        viewModel.Fan4 = MiteRenSetting.AutoFanSpeed[4];
        viewModel.TdpPower = MiteRenSetting.AutoTdpPower;
        viewModel.TdpNoPower = MiteRenSetting.AutoTdpNoPower;

        Properties.Settings.Default.Save();
        CheckSetting();
        _needChangeTdp = true;
    }

    /// <summary>
    /// Starts false, so the battery limit applies until the battery sensor is first read; only
    /// UpdateHardwareData writes it.
    /// </summary>
    private static bool _isPowerConnected = false;
}
