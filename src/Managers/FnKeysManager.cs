using Miteren.Event;
using Miteren.Settings;
using Miteren.Tools;

namespace Miteren.Managers
{
    /// <summary>
    /// The touchpad Fn key switches the touchpad device on or off; key LED 1 is lit while it is off.
    /// </summary>
    internal class FnKeysManager
    {
        /// <summary>
        /// Scan code of the device's touchpad Fn key.
        /// </summary>
        private const uint TouchPadKeyScanCode = 0x73;

        public static void Initialize()
        {
            ConsoleLogHelper.WriteLine("Initialize FnKeysManager");
            KeyBoardManager.KeyboardHook += KeyBoardManager_KeyboardHook;
        }

        private static void KeyBoardManager_KeyboardHook(object sender, KeyBoardHookEventArgs e)
        {
            if (e.ScanCode != TouchPadKeyScanCode || !e.IsDown)
                return;
            // Switching runs DevManView, so it stays off the hook's thread.
            Task.Run(() =>
            {
                MiteRenTools.HardwareSwitch(MiteRenSetting.TouchPadHardwareId);
                var status = MiteRenTools.GetHardwareStatus(MiteRenSetting.TouchPadHardwareId);
                if (status == "OK")
                    OlsControll.LedOff(1);
                else if (status != "")
                    OlsControll.LedOn(1);
            });
        }

        public static void Free()
        {
            KeyBoardManager.KeyboardHook -= KeyBoardManager_KeyboardHook;
        }
    }
}
