/*
 * Keeps a LibreHardwareMonitor computer open and copies its sensor readings into the shared
 * performance view model. CreateHardwareComputer closes any earlier instance and opens a new one
 * with CPU, GPU and battery enabled. UpdateHardwareData refreshes all hardware and writes rounded
 * usage, power and temperature values. It also tracks the power source from the battery's
 * discharge current and raises _needChangeTdp so TickThread reapplies the matching limit. Free
 * stops the loops and closes the computer under lockObject, the same lock the loops hold when they
 * rebuild or read it.
 */
using Miteren.Tools;
using LibreHardwareMonitor.Hardware;
using System;
using System.Threading;
using Miteren.ViewModels.Pages;

namespace Miteren.Managers;

internal partial class PerformanceManager
{
    /// <summary>
    /// Null until the first CreateHardwareComputer call, then replaced by a new instance every 30
    /// seconds by CreateHardwareComputerThread.
    /// </summary>
    private static LibreHardwareMonitor.Hardware.Computer computer;

    /// <summary>
    /// create LibreHardwareMonitor
    /// </summary>
    private static void CreateHardwareComputer()
    {
        // The previous instance is closed before it is replaced, so only one stays open at a time.
        if (computer != null)
        {
            computer.Close();
            computer = null;
        }

        // Only these three groups are enabled, and they match the three hardware types that
        // UpdateHardwareData reads.
        computer = new LibreHardwareMonitor.Hardware.Computer
        {
            IsCpuEnabled = true,
            IsGpuEnabled = true,
            IsBatteryEnabled = true
        };

        computer.Open();
    }

    /// <summary>
    /// update LibreHardwareMonitor
    /// </summary>
    private static void UpdateHardwareData()
    {
        // This can run before Initialize sets the field, so it falls back to the singleton.
        viewModel ??= PerformanceViewModel.Instance;
        if (computer != null)
        {
            // The visitor updates each hardware item and its sub-hardware first, so the sensor
            // values read below come from this pass.
            computer.Accept(new UpdateVisitor());
            foreach (var hardware in computer.Hardware)
            {
                // Hardware types other than AMD GPUs, the CPU and the battery are passed over.
                switch (hardware.HardwareType)
                {
                    case HardwareType.GpuAmd:
                        {
                            foreach (var s in hardware.Sensors)
                            {
                                // Only the sensor named "D3D 3D" counts, and the first match ends
                                // the scan; if none matches, GpuUsage keeps its last value.
                                if (s.SensorType == SensorType.Load && s.Value != null && s.Name == "D3D 3D")
                                {
                                    // Rounded to one decimal place, so 12.34 becomes 12.3.
                                    viewModel.GpuUsage = (float)Math.Round((float)s.Value, 1);
                                    break;
                                }
                            }
                            break;
                        }

                    case HardwareType.Cpu:
                        {
                            foreach (var s in hardware.Sensors)
                            {
                                viewModel ??= PerformanceViewModel.Instance;
                                if (s.SensorType == SensorType.Power && s.Value != null && s.Name == "Package")
                                {
                                    viewModel.CpuPower = (float)Math.Round((float)s.Value, 1);
                                    // Package power above the applied limit (charger or
                                    // battery) plus 2 W asks TickThread to apply the TDP again.
                                    // With a limit of 15, that means any reading above 17.
                                    if (viewModel.CpuPower > (_isPowerConnected ? _TdpPower : _TdpNoPower) + 2)
                                    {
                                        _needChangeTdp = true; // 检查是否需要二次调整 TDP
                                    }
                                }

                                if (s.SensorType == SensorType.Load && s.Value != null && s.Name == "CPU Total")
                                {
                                    viewModel.CpuUsage = (float)Math.Round((float)s.Value, 1);
                                }

                                // Every temperature sensor with a value is written in turn, so
                                // Temperature ends up as the last one in sensor order, and that is
                                // the value the fan curve uses.
                                if (s.SensorType == SensorType.Temperature && s.Value != null)
                                {
                                    viewModel.Temperature = (float)Math.Round((float)s.Value, 1);
                                }
                            }

                            break;
                        }

                    case HardwareType.Battery:
                        // Power counts as connected unless a discharge-current sensor says
                        // otherwise, so a battery with no such sensor counts as connected.
                        var newIsPowerConnected = true;
                        foreach (var s in hardware.Sensors)
                        {
                            // A positive discharge current means running on battery, while zero or
                            // less counts as connected; the last matching sensor wins.
                            if (s != null && s.Value != null && s.Name.Contains("Discharge Current"))
                            {
                                newIsPowerConnected = s.Value <= 0;
                            }
                        }

                        // Only a change of power source raises the flag, so the limit is reapplied
                        // once per switch and not on every pass.
                        if (_isPowerConnected != newIsPowerConnected)
                        {
                            _isPowerConnected = newIsPowerConnected;
                            _needChangeTdp = true;
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// release resource
    /// </summary>
    public static void Free()
    {
        // Each loop stops after its current sleep. Taking the lock waits for a running step, and
        // later steps see IsRunning cleared, so no manual fan speed follows the caller's reset.
        IsRunning = false;
        Thread.Sleep(500);
        lock (lockObject)
        {
            // The close happens under the lock so that no loop step is reading the computer at the
            // same time; a null computer is skipped.
            computer?.Close();
        }
    }
}
