/*
 * Runs an external program without a window and returns its output or a status text. Wrappers
 * build argument strings for the bundled ryzenadj and DevManView tools under
 * MiteRenTools.BaseDirectory, and each of them goes through RunCommand. RunCommand never throws:
 * failures come back as a string beginning with "Error running CLI:".
 */
using System;
using System.Diagnostics;

namespace Miteren.Tools
{
    public static class RunCLI
    {
        /// <summary>
        /// waitExit is in milliseconds and only bounds WaitForExit. With readOutput true, ReadToEnd
        /// afterwards still waits until the program closes its standard output. With readOutput
        /// false the result is COMPLETE whether or not the program has finished.
        /// </summary>
        public static string RunCommand(string arguments, bool readOutput, string processName = "cmd.exe", int waitExit = 2000)
        {
            try
            {
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = processName;
                startInfo.Arguments = arguments;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.Verb = "runas";
                // Both streams are redirected only when readOutput is true.
                startInfo.RedirectStandardError = readOutput;
                startInfo.RedirectStandardOutput = readOutput;

                process.EnableRaisingEvents = true;
                process.StartInfo = startInfo;
                process.Start();
                // Standard error is drained in the background, so a full error pipe cannot block
                // the tool while standard output is read.
                if (readOutput)
                    process.BeginErrorReadLine();
                process.WaitForExit(waitExit);

                if (readOutput)
                {
                    string result = process.StandardOutput.ReadToEnd();
                    process.Close();
                    return result;
                }
                else
                {
                    process.Close();
                    return "COMPLETE";
                }
            }
            catch (Exception e)
            {
                // Start failures, such as a missing executable, end here; the arguments are
                // appended to the message for logging.
                return "Error running CLI: " + e.Message + " " + arguments;
            }
        }

        public static string setTDP(int value)
        {
            // 15 becomes 15000, and that one number is used for all three limits:
            // --stapm-limit=15000 --fast-limit=15000 --slow-limit=15000.
            value *= 1000;

            string command = "--stapm-limit=" + value.ToString() + " --fast-limit=" + value.ToString() + " --slow-limit=" + value.ToString();
            string filePath = MiteRenTools.BaseDirectory + @"tool/amd/ryzenadj.exe";
            return RunCommand(command, true, filePath);
        }

        public static void DisableEnableDevice(string deviceID)
        {
            // Only the empty string is skipped; a null ID passes this check and throws at Replace.
            if (deviceID == "")
                return;
            // Double quotes are removed so the ID cannot end the quoted argument early.
            string command = "/disable_enable \"" + deviceID.Replace("\"", "") + "\"";
            string filePath = MiteRenTools.BaseDirectory + "DevManView.exe";
            // Only the tool's output is logged here, while DisableDevice and EnableDevice also log
            // the command.
            ConsoleLogHelper.WriteLine(RunCommand(command, true, filePath));
        }

        public static void DisableDevice(string deviceID)
        {
            if (deviceID == "")
                return;
            string command = "/disable \"" + deviceID.Replace("\"", "") + "\"";
            string filePath =  MiteRenTools.BaseDirectory + "DevManView.exe";
            string strResult = RunCommand(command, true, filePath);
            ConsoleLogHelper.WriteLine(command);
            ConsoleLogHelper.WriteLine(strResult);
        }

        public static void EnableDevice(string deviceID)
        {
            if (deviceID == "")
                return;
            string command = "/enable \"" + deviceID.Replace("\"", "") + "\"";
            string filePath = MiteRenTools.BaseDirectory + "DevManView.exe";
            string strResult = RunCommand(command, true, filePath);
            ConsoleLogHelper.WriteLine(command);
            ConsoleLogHelper.WriteLine(strResult);
        }
    }
}
