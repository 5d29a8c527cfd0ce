/*
 * Holds global device settings and tuning tables. Initialize reads the motherboard's SMBIOS
 * manufacturer and product names through LibreHardwareMonitor and marks the device as MiteRen only
 * when both names match. Otherwise Device stays Other.
 */
using LibreHardwareMonitor.Hardware;
using Miteren.Models;

namespace Miteren
{
    class MiteRenSetting
    {
        public enum DeviceType
        {
            Other = 0,
            MiteRen = 1
        }

        public static void Initialize()
        {
            string manufacturerName = "";
            string productName = "";
            Computer mComputer = new Computer() { IsMotherboardEnabled = true };
            mComputer.Open();
            // When more than one board is enumerated, the names from the last one are what get
            // compared.
            foreach (LibreHardwareMonitor.Hardware.Motherboard.Motherboard hardware in mComputer.Hardware)
            {
                manufacturerName = hardware.SMBios.Board.ManufacturerName;
                Tools.ConsoleLogHelper.WriteLine("ManufacturerName: " + manufacturerName);
                productName = hardware.SMBios.Board.ProductName;
                Tools.ConsoleLogHelper.WriteLine("ProductName: " + productName);
            }
            mComputer.Close();
            if (manufacturerName == "SU" && productName == "ARB33P")
            {
                Device = DeviceType.MiteRen;
            }
        }

        /// <summary>
        /// Temperatures has five entries, while each fan speed table below has four.
        /// </summary>
        public static int[] Temperatures = { 30, 40, 50, 60, 70 };

        public static int[] AutoFanSpeed = { 40, 50, 90, 100 };
        public static int[] SilentFanSpeed = { 40, 40, 40, 40 };

        public static int AutoTdpPower = 18;
        public static int AutoTdpNoPower = 8;

        public static int SilentTdpPower = 12;
        public static int SilentTdpNoPower = 6;

        public static int SilentCPUOverTemperature = 55;
        public static int SilentRecoverTemperature = 53;
        public static int SilentTDPChangeDelay = 10;

        public static int TDPChangeStep = 1;

        /// <summary>
        /// Root is the application's base directory, read once when the class is first used.
        /// </summary>
        public static string Root = AppDomain.CurrentDomain.BaseDirectory;

        public static DeviceType Device = DeviceType.Other;

    }

}
