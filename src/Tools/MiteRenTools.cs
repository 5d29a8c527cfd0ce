/*
 * Gathers helpers that run shell commands, read small text files, and query and toggle Plug and
 * Play devices through WMI. GetHardwareStatus underlies the device helpers: it returns a device's
 * WMI Status or an empty string, which HardwareSwitch and CheckVirtualDisplay read to choose
 * between RunCLI.EnableDevice and DisableDevice. HardwareSwitch keeps a static timestamp so that
 * calls less than a second apart are ignored. SystemCommand runs its command on a background task
 * and reports only through ConsoleLogHelper, which the other helpers here also use for logging.
 */
using Miteren.Drivers;
using Serilog;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace Miteren.Tools
{
    class MiteRenTools
    {
        /// <summary>
        /// SystemCommand appends "tool" directly, relying on this path ending in a separator, as
        /// BaseDirectory normally does.
        /// </summary>
        public static string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        public static void SystemCommand(string cmd)
        {
            // The method returns at once; the caller gets no result, and the output is only
            // logged.
            Task.Run(() =>
            {
                var batPath = BaseDirectory + "tool" + "\\" + "cmdcheck.bat";
                // "&" runs the batch after the command whether or not it succeeded; the batch is
                // found beside the program, whatever the working directory.
                using var process = Process.Start(new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/c {cmd} &\"{batPath}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
                // 读取输出和错误信息
                string output = process.StandardOutput.ReadToEnd();
                // Reading both streams to the end before WaitForExit keeps the child from blocking
                // on a full pipe buffer; the stderr text is not used further.
                string error = process.StandardError.ReadToEnd();

                // 等待命令行执行完毕
                process.WaitForExit();

                string[] lines = output.Split("\r\n");
                // When output ends with a line break, the last split element is empty and the one
                // before it is the final printed line: "a\r\n0\r\n" splits into ["a","0",""],
                // length 3, giving index 1 and "0".
                string returnStr = lines[lines.Length - 2];
                ConsoleLogHelper.WriteLine("Output:" + returnStr);
                int.Parse(returnStr);
            });
        }

        /// <summary>
        /// 获取sysfs指定文件信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string? ReadSysFs(string path)
        {
            try
            {
                // A missing file and any read error both give null, as does an empty file, since
                // ReadLine returns null at end of stream; otherwise only the first line is
                // returned, without its line break.
                if (File.Exists(path))
                {
                    using (StreamReader streamReader = new StreamReader(path))
                    {
                        return streamReader.ReadLine();
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public static string GetHardwareStatus(string hardwareId)
        {
            try
            {
                // Backslashes are doubled and single quotes escaped because WQL string literals
                // treat both specially; an ID A\B is sent as A\\B.
                using var searcher = new ManagementObjectSearcher("SELECT Status FROM Win32_PnPEntity WHERE (PNPDeviceID = '" + hardwareId.Replace("\\", "\\\\").Replace("'", "\\'") + "')");
                using var results = searcher.Get();
                // The first match with a non-null Status is returned; no match, a null Status on
                // every match, or any WMI error yields an empty string, which callers treat as
                // device not found.
                foreach (ManagementObject queryObj in results)
                {
                    if (queryObj["Status"] != null)
                    {
                        return (string)queryObj["Status"];
                    }
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Time of the last accepted switch; MinValue lets the first call through.
        /// </summary>
        private static DateTime switchTime = DateTime.MinValue;
        public static void HardwareSwitch(string hardwareId)
        {
            ConsoleLogHelper.WriteLine(hardwareId);
            // Calls within one second of the last accepted one are dropped after the ID is logged;
            // a call 0.4 s after another returns here without touching the device.
            if ((DateTime.Now - switchTime).TotalSeconds < 1)
            {
                return;
            }
            try
            {
                // Stamped before the status query, so a lookup that finds nothing still starts a
                // new one-second window.
                switchTime = DateTime.Now;
                var status = GetHardwareStatus(hardwareId);
                if (status == "")
                {
                    ConsoleLogHelper.WriteLine("can not find " + hardwareId);
                    return;
                }
                else if (status == "OK")
                {
                    // A device reporting OK is disabled, so each accepted call flips the device
                    // between the two states.
                    ConsoleLogHelper.WriteLine("DisableDevice: " + hardwareId);
                    RunCLI.DisableDevice(hardwareId);
                }
                else
                {
                    // Every status other than OK, including error values, is taken as disabled and
                    // leads to EnableDevice.
                    ConsoleLogHelper.WriteLine("EnableDevice: " + hardwareId);
                    RunCLI.EnableDevice(hardwareId);
                }
            }
            catch (Exception ex)
            {
                ConsoleLogHelper.WriteLine("An error occurred: " + ex.Message);
            }
        }

        public static void CheckVirtualDisplay()
        {
            var id = Settings.MiteRenSetting.VirtualDisplayHardwareId;
            // A device WMI cannot report is left alone; otherwise its state is set to match the
            // start setting whatever its current status.
            if(GetHardwareStatus(id) == "")
            {
                return;
            }
            if (Settings.MiteRenSetting.IsOpenVirtualScreenWhenStart)
            {
                ConsoleLogHelper.WriteLine("EnableDevice: " + id);
                RunCLI.EnableDevice(id);
            }
            else
            {
                ConsoleLogHelper.WriteLine("DisableDevice: " + id);
                RunCLI.DisableDevice(id);
            }
        }

        /// <summary>
        /// Counts only Win32_DesktopMonitor entries that have a PNPDeviceID, logging each ID and
        /// the total.
        /// </summary>
        public static int getMonitorCount()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DesktopMonitor");
            ManagementObjectCollection collection = searcher.Get();
            int monitorCount = 0;
            foreach (ManagementObject queryObj in collection)
            {
                if (queryObj["PNPDeviceID"] != null)
                {
                    monitorCount++;
                    ConsoleLogHelper.WriteLine("monitorId: " + queryObj["PNPDeviceID"]!.ToString());
                }
            }
            ConsoleLogHelper.WriteLine("monitorCount: " + monitorCount.ToString());
            return monitorCount;
        }

        public static void OpenBluetoothWindow()
        {
            // Goes through SystemCommand, so the settings page opens from a background task and
            // the check batch runs after it.
            SystemCommand("explorer.exe ms-settings:bluetooth");
        }
    }
}
