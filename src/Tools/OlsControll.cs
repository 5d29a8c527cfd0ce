/*
 * Reads and writes single bytes of embedded-controller RAM by 16-bit address through an index/data
 * port pair, using the WinRing0 wrapper that OlsInit stores in the static ols field. ECRamRead4E4F
 * and ECRamWrite4E4F hold the only port sequences, and the fan and LED methods are fixed-address
 * wrappers over them. All port sequences and OlsFree share lockObject. Any exception during a
 * sequence frees ols, so later calls log and return until OlsInit succeeds again.
 */
using System;
using Miteren.Drivers;

namespace Miteren.Tools
{
    /// <summary>
    /// Talks to the embedded controller through the port pair 0x4E/0x4F. Every public call does
    /// nothing when the configured device is Other. Every port access needs the ols that
    /// OlsInit sets.
    /// </summary>
    internal class OlsControll
    {
        /// <summary>
        /// Null until OlsInit succeeds, and set back to null by OlsFree, including when a port
        /// sequence throws.
        /// </summary>
        public static Ols? ols = null;

        /// <summary>
        /// Reset to 0x4E and 0x4F inside the lock before every sequence, so the port pair used
        /// never depends on an earlier value of these fields.
        /// </summary>
        private static ushort reg_addr = 0x4E;
        private static ushort reg_data = 0x4F;

        /// <summary>
        /// Guards each whole three-step port sequence, so two threads cannot interleave writes and
        /// pair one call's address with another call's data.
        /// </summary>
        public static object lockObject = new object();
        public static float ReadFanSpeedMiteren()
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return 0.0f;

            // Two separate EC reads, each taking the lock on its own: 0x0218 supplies the high
            // byte and 0x0219 the low byte. For 0x01 and 0x2C the result is 0x012C, which is 300.
            byte data1 = ECRamRead4E4F(0x0219);
            ushort data2 = ECRamRead4E4F(0x0218);
            ushort result = (ushort)((data2 << 8) | data1);
            // If the first read throws, ols is freed and the second read returns 0 as well, so the
            // result is 0.
            return result;
        }
        /// <summary>
        /// speedData goes to the controller unchanged, with no range check here.
        /// </summary>
        public static void SetFanSpeedMiteren(byte speedData)
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return;

            // Address 0x0F02 takes 0x6C before the speed byte goes to 0x1809.
            // SetFanSpeedAutoMiteren writes 0x00 to the same address.
            ECRamWrite4E4F(0x0F02, 0x6C);
            ECRamWrite4E4F(0x1809, speedData);
        }
        public static void SetFanSpeedAutoMiteren()
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return;

            // Writing 0x00 to 0x0F02 replaces the 0x6C that SetFanSpeedMiteren writes there;
            // 0x1809 keeps its last value.
            ECRamWrite4E4F(0x0F02, 0x00);
        }
        public static void ECRamWrite4E4F(ushort address, byte data)
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return;

            if (ols == null)
            {
                ConsoleLogHelper.WriteLine("ols not init");
                return;
            }

            // Splits the 16-bit address into two bytes, e.g. 0x1809 gives 0x18 and 0x09.
            byte address_Hi = (byte)((address >> 8) & 0xff);
            byte address_Lo = (byte)(address & 0xff);

            try
            {
                lock (lockObject)
                {
                    reg_addr = 0x4E;
                    reg_data = 0x4F;
                    // Each of the three steps writes 0x2E and then a register index, followed by
                    // 0x2F and then a value: index 0x11 takes the high address byte, 0x10 the low
                    // byte and 0x12 the data byte.
                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x11);
                    ols.WriteIoPortByte(reg_addr, 0x2F);
                    ols.WriteIoPortByte(reg_data, address_Hi);

                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x10);
                    ols.WriteIoPortByte(reg_addr, 0x2F);
                    ols.WriteIoPortByte(reg_data, address_Lo);

                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x12);
                    ols.WriteIoPortByte(reg_addr, 0x2F);
                    ols.WriteIoPortByte(reg_data, data);
                }

            }
            catch (Exception ex)
            {
                // The exception is swallowed after ols is freed, so the caller learns of the
                // failure only when later calls log that ols is not initialised.
                OlsFree();
            }
        }
        public static byte ECRamRead4E4F(ushort address)
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return 0;

            if (ols == null)
            {
                ConsoleLogHelper.WriteLine("ols not init");
                return 0;
            }

            byte result = 0x00;
            byte address_Hi = (byte)((address >> 8) & 0xff);
            byte address_Lo = (byte)(address & 0xff);

            try
            {
                lock (lockObject)
                {
                    reg_addr = 0x4E;
                    reg_data = 0x4F;
                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x11);
                    ols.WriteIoPortByte(reg_addr, 0x2F);
                    ols.WriteIoPortByte(reg_data, address_Hi);

                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x10);
                    ols.WriteIoPortByte(reg_addr, 0x2F);
                    ols.WriteIoPortByte(reg_data, address_Lo);

                    // Same high and low address selection as the write; after the third index the
                    // value is read from the data port instead of written.
                    ols.WriteIoPortByte(reg_addr, 0x2E);
                    ols.WriteIoPortByte(reg_data, 0x12);
                    ols.WriteIoPortByte(reg_addr, 0x2F);

                    result = ols.ReadIoPortByte(reg_data);
                }
            }
            catch (Exception ex)
            {
                OlsFree();
                // 0 is returned for an Other device, a missing ols and a thrown exception alike,
                // so callers cannot tell these cases from a stored 0.
                return 0;
            }

            return result;
        }

        public static bool OlsInit()
        {
            bool success = false;

            ols = new Ols();

            // Listed error statuses free ols. A status that is not listed leaves ols set and
            // success false, so the DLL check below decides.
            switch (ols.GetStatus())
            {
                case Ols.Status.NO_ERROR:
                    success = true;
                    Console.WriteLine("WinRing0 No Error");
                    break;
                case Ols.Status.DLL_NOT_FOUND:
                    OlsFree();
                    Console.WriteLine("WinRing0 Status Error!! DLL_NOT_FOUND");
                    break;
                case Ols.Status.DLL_INCORRECT_VERSION:
                    OlsFree();
                    Console.WriteLine("WinRing0 Status Error!! DLL_INCORRECT_VERSION");
                    break;
                case Ols.Status.DLL_INITIALIZE_ERROR:
                    OlsFree();
                    Console.WriteLine("WinRing0 Status Error!! DLL_INITIALIZE_ERROR");
                    break;
                default:
                    break;
            }

            if (ols == null) return false;

            // Only OLS_DLL_NO_ERROR sets success here, and an unlisted value keeps the result of
            // the first check. When both checks pass the method returns true; a listed error in
            // either check returns false, because ols is then null.
            switch (ols.GetDllStatus())
            {
                case Ols.OlsDllStatus.OLS_DLL_NO_ERROR:
                    success = true;
                    break;
                case Ols.OlsDllStatus.OLS_DLL_DRIVER_NOT_LOADED:
                    OlsFree();
                    break;
                case Ols.OlsDllStatus.OLS_DLL_UNSUPPORTED_PLATFORM:
                    OlsFree();
                    break;
                case Ols.OlsDllStatus.OLS_DLL_DLL_INITIALIZE_ERROR:
                    OlsFree();
                    break;
                case Ols.OlsDllStatus.OLS_DLL_DRIVER_NOT_LOADED_ON_NETWORK:
                    OlsFree();
                    break;
                case Ols.OlsDllStatus.OLS_DLL_UNSUPPORTED_PROCESSOR_ARCHITECTURE:
                    OlsFree();
                    break;
                case Ols.OlsDllStatus.OLS_DLL_UNKNOWN_ERROR:
                    OlsFree();
                    break;
                default:
                    break;
            }

            if (ols == null) return false;

            return success;
        }
        public static void LedOn(int KeyNum)
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return;

            // Keys 1 and 2 map to 0x04A0 and 0x04A1; any other number writes nothing.
            switch (KeyNum)
            {
                case 1:
                    ECRamWrite4E4F(0x04A0, 0x81);
                    break;
                case 2:
                    ECRamWrite4E4F(0x04A1, 0x81);
                    break;
                default:
                    break;
            }
        }
        public static void LedOff(int KeyNum)
        {
            if (Miteren.Settings.MiteRenSetting.Device == Settings.MiteRenSetting.DeviceType.Other)
                return;

            switch (KeyNum)
            {
                case 1:
                    // LedOff writes 0x80 where LedOn writes 0x81, to the same address.
                    ECRamWrite4E4F(0x04A0, 0x80);
                    break;
                case 2:
                    ECRamWrite4E4F(0x04A1, 0x80);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Can be called more than once; ols is always null afterwards. It takes the port lock, so
        /// ols is never disposed while another thread uses it.
        /// </summary>
        public static void OlsFree()
        {
            lock (lockObject)
            {
                if (ols != null)
                {
                    ols.Dispose();
                }
                ols = null;
            }
        }
    }
}
