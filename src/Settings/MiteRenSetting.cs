/*
 * Holds process-wide tuning values, the application path, two persisted display options and the
 * detected device type as static members. Initialize reads the motherboard's SMBIOS manufacturer
 * and product names through LibreHardwareMonitor and sets Device to MiteRen_LL1 only on an exact
 * match; otherwise Device keeps its default of Other. The two properties read straight from the
 * application's user settings, and each assignment saves the settings to disk immediately.
 */
using LibreHardwareMonitor.Hardware;
using Miteren.Tools;

namespace Miteren.Settings
{
    internal class MiteRenSetting
    {
        /// <summary>
        /// Both arrays hold six entries; Temperatures rises from 0 to 100 and AutoFanSpeed from 30
        /// to 100.
        /// </summary>
        public static int[] Temperatures = { 0, 50, 60, 70, 80, 100 };
        public static int[] AutoFanSpeed = { 30, 30, 50, 80, 100, 100 };

        public static int AutoTdpPower = 18;
        public static int AutoTdpNoPower = 12;

        public static int SilentFanSpeed = 35;
        public static int SilentTdpPower = 6;
        public static int SilentTdpNoPower = 6;

        public static int PerformanceMinTdp = 6;
        public static int PerformanceMaxTdpPowerOn = 30;
        public static int PerformanceMaxTdpPowerOff = 25;

        public static int TDPChangeStep = 1;

        /// <summary>
        /// The base directory of the running application domain, captured once when the class is
        /// first used.
        /// </summary>
        public static string Root = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Reads as Other until Initialize finds a matching board.
        /// </summary>
        public static DeviceType Device = DeviceType.Other;

        /// <summary>
        /// A fixed value, unlike VirtualDisplayHardwareId, which is stored in settings.
        /// </summary>
        public static string TouchPadHardwareId = @"HID\PNP0C50&COL02\4&16F1EAF4&0&0001";
        public static string VirtualDisplayHardwareId 
        { 
            get {
                return Properties.Settings.Default.VirtualDisplaHardwareId;
            } 
            // Each assignment writes the user settings file at once, so no separate save step is
            // needed.
            set
            {
                Properties.Settings.Default.VirtualDisplaHardwareId = value;
                Properties.Settings.Default.Save();
            }
        }

        public static bool IsOpenVirtualScreenWhenStart 
        { 
            get
            {
                return Properties.Settings.Default.IsOpenVirtualScreenWhenStart;
            } 
            set
            {
                Properties.Settings.Default.IsOpenVirtualScreenWhenStart = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Must run before Device is read; otherwise Device stays Other.
        /// </summary>
        public static void Initialize()
        {
            CheckDeviceInfo();
        }

        private static void CheckDeviceInfo()
        {
            try
            {
                string ManufacturerName = "";
                string ProductName = "";

                Computer computer = new Computer() { IsMotherboardEnabled = true };
                computer.Open();
                try
                {
                    // Each hardware item is cast to Motherboard. If more than one is listed, the
                    // last one's names are used. Any failure, including a failed cast, goes to the
                    // outer catch, and Device keeps its value.
                    foreach (LibreHardwareMonitor.Hardware.Motherboard.Motherboard hardware in computer.Hardware)
                    {
                        ManufacturerName = hardware.SMBios.Board.ManufacturerName;
                        ConsoleLogHelper.WriteLine("ManufacturerName: " + ManufacturerName);
                        ProductName = hardware.SMBios.Board.ProductName;
                        ConsoleLogHelper.WriteLine("ProductName: " + ProductName);
                    }
                }
                finally
                {
                    // The finally block closes the Computer even when reading the SMBIOS data
                    // throws.
                    computer.Close();
                }

                // Only this exact, case-sensitive manufacturer and product pair selects
                // MiteRen_LL1.
                if (ManufacturerName == "SU" && ProductName == "ARB33P")
                {
                    Device = DeviceType.MiteRen_LL1;
                }
            }
            catch (Exception ex)
            {
                ConsoleLogHelper.WriteError(ex.Message);
            }
        }

        public enum DeviceType
        {
            Other,
            MiteRen_LL1,
        }

    }
}
