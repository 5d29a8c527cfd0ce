/*
 * Routes log messages to an optional console window and to a Serilog file log, and lets the native
 * LibMiteRen library send its messages through the same path. OpenConsole allocates the console
 * and sets isOpen, InitLog configures the file logger and registers WriteLine as the native
 * callback, and CloseConsole releases the console and flushes the log. WriteLine and WriteError
 * check the two static flags on each call, so either output can be missing while the other still
 * works.
 */
using Serilog;
using Serilog.Events;
using Serilog.Sinks.File;
using System.Runtime.InteropServices;

namespace Miteren.Tools
{
    public class ConsoleLogHelper
    {
        /// <summary>
        /// console是否打开
        /// </summary>
        public static bool isOpen = false;

        /// <summary>
        /// Signature of the callback handed to the native library through SetLogFunc.
        /// </summary>
        public delegate void ConsoleLog_CallbackDelegate(string msg);

        [DllImport("LibMiteRen.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern private void SetLogFunc(ConsoleLog_CallbackDelegate callback);

        [DllImport("kernel32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi),
        System.Security.SuppressUnmanagedCodeSecurity]
        internal static extern bool AllocConsole();

        [DllImport("kernel32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Winapi),
        System.Security.SuppressUnmanagedCodeSecurity]
        internal static extern bool FreeConsole();

        /// <summary>
        /// Set by InitLog once the file logger exists; it gates every Log call here, so writes made
        /// before InitLog reach the console only.
        /// </summary>
        static bool logInitialized = false;
        /// <summary>
        /// Held here so the GC cannot collect the delegate the native library keeps calling.
        /// </summary>
        static ConsoleLog_CallbackDelegate logCallback = WriteLine;
        public static void OpenConsole()
        {
            try
            {
                string strConsoleTitle = "App Runtime Log";
                // The return value is not checked; isOpen ends false only when one of the Console
                // settings below throws.
                AllocConsole();
                Console.BackgroundColor = ConsoleColor.Black;
                Console.CursorVisible = false;
                Console.Title = strConsoleTitle;
                isOpen = true;
            }
            catch (Exception)
            {
                isOpen = false;
            }
        }

        public static void InitLog()
        {
            // Logs every level to logs/log.txt under the settings root; with a 1048576-byte (1
            // MiB) size limit, rollOnFileSizeLimit true and a retained count of 5, a full file
            // rolls over to a new one and at most five files are kept.
            Log.Logger = new LoggerConfiguration().WriteTo.File(
                Settings.MiteRenSetting.Root + "logs/log.txt",
                LogEventLevel.Verbose,
                "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                null,
                1048576,
                null,
                false,
                false,
                null,
                RollingInterval.Infinite,
                true,
                5
                ).CreateLogger();
            // Registered before logInitialized is set, so native messages arriving in between
            // reach only the console.
            SetLogFunc(logCallback);
            logInitialized = true;
        }

        public static void CloseConsole()
        {
            if (isOpen)
            {
                FreeConsole();
                isOpen = false;
            }
            // logInitialized is not reset here, so writes after closing still call
            // Log.Information.
            if(logInitialized)
            {
                Log.CloseAndFlush();
            }
        }
        
        /// <summary>
        /// 写入控制台行
        /// </summary>
        /// <param name="msg">内容</param>
        public static void WriteLine(string msg)
        {
            // All exceptions are swallowed so a failing console or logger never throws back to the
            // caller, including native code calling in through the callback.
            try
            {
                if (isOpen)
                {
                    Console.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.Write(": ");
                    Console.WriteLine(msg);
                    // Resetting to white after the line means a colour set by a caller before this
                    // call applies to this message only.
                    Console.ForegroundColor = ConsoleColor.White;
                }
                if(logInitialized)
                {
                    Log.Information(msg ?? "");
                }
            }
            catch
            {

            }
        }

        public static void WriteError(string msg)
        {
            try
            {
                if (isOpen)
                {
                    Console.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.Write("An error occurred: ");
                    Console.WriteLine(msg);
                    Console.ForegroundColor = ConsoleColor.White;
                }
                if (logInitialized)
                {
                    // Errors go to the file at Information level, the same level WriteLine uses;
                    // only the console text marks them as errors.
                    Log.Information(msg ?? "");
                }
            }
            catch
            {
            }
        }
    }
}
