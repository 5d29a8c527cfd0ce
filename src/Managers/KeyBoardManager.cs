using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using Miteren.Event;
using Miteren.Helpers;
using Miteren.Tools;
using Miteren.ViewModels.Pages;

namespace Miteren.Managers
{
    /// <summary>
    /// Raises KeyboardHook for every key event from its own low-level hook, and waits for a
    /// Bluetooth keyboard after the Bluetooth settings are opened.
    /// </summary>
    internal class KeyBoardManager
    {
        public enum BlueToothKeyBoardStatus
        {
            Close,
            Listening,
            Connected,
        }

        /// <summary>
        /// Seconds the Bluetooth wait lasts before it gives up.
        /// </summary>
        private const int WaitDeviceSeconds = 60;
        /// <summary>
        /// Keyboards over Bluetooth carry the HID service id (classic) or the HID-over-GATT id (LE)
        /// in their device id.
        /// </summary>
        private static readonly string[] BluetoothHidIds = { "00001124-0000-1000-8000-00805F9B34FB", "00001812-0000-1000-8000-00805F9B34FB" };

        public static event EventHandler<KeyBoardHookEventArgs> KeyboardHook;

        public static BlueToothKeyBoardStatus Status { get; private set; } = BlueToothKeyBoardStatus.Close;
        public static int WaitDeviceTime { get; private set; }

        private static KeyBoardHelper.LowLevelKeyboardProc hookProc = HookCallback;
        private static nint hookId;
        private static bool checking;

        public static void Initialize()
        {
            ConsoleLogHelper.WriteLine("Initialize KeyBoardManager");
            // The hook is called on the thread that installs it, which must pump messages.
            Application.Current.Dispatcher.Invoke(() => hookId = KeyBoardHelper.SetHook(hookProc));
        }

        private static nint HookCallback(int nCode, int wParam, nint lParam)
        {
            if (nCode >= 0)
            {
                try
                {
                    // KBDLLHOOKSTRUCT: the scan code follows the virtual key code.
                    var scanCode = (uint)Marshal.ReadInt32(lParam, 4);
                    var isDown = wParam == KeyBoardHelper.WM_KEYDOWN || wParam == KeyBoardHelper.WM_SYSKEYDOWN;
                    KeyboardHook?.Invoke(null, new KeyBoardHookEventArgs(scanCode, isDown));
                }
                catch (Exception ex)
                {
                    ConsoleLogHelper.WriteError(ex.Message);
                }
            }
            return KeyBoardHelper.CallNextHookEx(hookId, nCode, wParam, lParam);
        }

        public static void StartBlueToothKeyBoardService()
        {
            Status = BlueToothKeyBoardStatus.Listening;
            WaitDeviceTime = WaitDeviceSeconds;
            KeyboardViewModel.Instance.ChangeConnectedDeviceStatus();
            TickManager.Timer.Tick -= Timer_Tick;
            TickManager.Timer.Tick += Timer_Tick;
        }

        private static void Timer_Tick(object sender, EventArgs e)
        {
            if (Status == BlueToothKeyBoardStatus.Close)
            {
                TickManager.Timer.Tick -= Timer_Tick;
                return;
            }
            // The WMI query runs off the UI thread; a tick that finds one still running is skipped.
            if (checking)
                return;
            checking = true;
            Task.Run(() =>
            {
                CheckBlueToothKeyBoard();
                checking = false;
            });
        }

        /// <summary>
        /// A keyboard found means Connected; otherwise a Connected keyboard that went away, or a wait
        /// that has counted down to 0, means Close.
        /// </summary>
        private static void CheckBlueToothKeyBoard()
        {
            var name = FindBlueToothKeyBoard();
            if (Status == BlueToothKeyBoardStatus.Close)
                return;
            if (name != null)
            {
                KeyboardViewModel.Instance.deviceName = name;
                Status = BlueToothKeyBoardStatus.Connected;
            }
            else if (Status == BlueToothKeyBoardStatus.Connected || --WaitDeviceTime <= 0)
            {
                Status = BlueToothKeyBoardStatus.Close;
            }
            KeyboardViewModel.Instance.ChangeConnectedDeviceStatus();
        }

        private static string FindBlueToothKeyBoard()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT Name, DeviceID FROM Win32_PnPEntity WHERE PNPClass = 'Keyboard' AND Status = 'OK'");
                foreach (var keyboard in searcher.Get())
                {
                    var id = keyboard["DeviceID"]?.ToString()?.ToUpperInvariant() ?? "";
                    if (BluetoothHidIds.Any(id.Contains))
                        return keyboard["Name"]?.ToString() ?? "";
                }
            }
            catch (Exception ex)
            {
                ConsoleLogHelper.WriteError(ex.Message);
            }
            return null;
        }

        public static void Free()
        {
            KeyBoardHelper.ReleaseHook(ref hookId);
            Status = BlueToothKeyBoardStatus.Close;
        }
    }
}
