using System.Runtime.InteropServices;

namespace Miteren.Drivers
{
    /// <summary>
    /// Wrapper over WinRing0x64.dll for I/O port access. The constructor loads and initialises the
    /// library; GetStatus tells whether that worked, GetDllStatus what the library itself reports.
    /// </summary>
    public class Ols : IDisposable
    {
        private const string DllName = "WinRing0x64.dll";

        public enum Status
        {
            NO_ERROR = 0,
            DLL_NOT_FOUND = 1,
            DLL_INCORRECT_VERSION = 2,
            DLL_INITIALIZE_ERROR = 3,
        }

        /// <summary>
        /// The library's own codes; the two it does not define follow them.
        /// </summary>
        public enum OlsDllStatus
        {
            OLS_DLL_NO_ERROR = 0,
            OLS_DLL_UNSUPPORTED_PLATFORM = 1,
            OLS_DLL_DRIVER_NOT_LOADED = 2,
            OLS_DLL_DRIVER_NOT_LOADED_ON_NETWORK = 5,
            OLS_DLL_UNKNOWN_ERROR = 9,
            OLS_DLL_DLL_INITIALIZE_ERROR = 10,
            OLS_DLL_UNSUPPORTED_PROCESSOR_ARCHITECTURE = 11,
        }

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int InitializeOlsDelegate();
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate void DeinitializeOlsDelegate();
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate uint GetDllStatusDelegate();
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate byte ReadIoPortByteDelegate(ushort port);
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate void WriteIoPortByteDelegate(ushort port, byte value);

        private readonly IntPtr module;
        private readonly Status status = Status.NO_ERROR;
        private readonly InitializeOlsDelegate initializeOls;
        private readonly DeinitializeOlsDelegate deinitializeOls;
        private readonly GetDllStatusDelegate getDllStatus;
        private readonly ReadIoPortByteDelegate readIoPortByte;
        private readonly WriteIoPortByteDelegate writeIoPortByte;

        public Ols()
        {
            if (!NativeLibrary.TryLoad(DllName, typeof(Ols).Assembly, null, out module))
            {
                status = Status.DLL_NOT_FOUND;
                return;
            }
            try
            {
                initializeOls = Export<InitializeOlsDelegate>("InitializeOls");
                deinitializeOls = Export<DeinitializeOlsDelegate>("DeinitializeOls");
                getDllStatus = Export<GetDllStatusDelegate>("GetDllStatus");
                readIoPortByte = Export<ReadIoPortByteDelegate>("ReadIoPortByte");
                writeIoPortByte = Export<WriteIoPortByteDelegate>("WriteIoPortByte");
            }
            catch (EntryPointNotFoundException)
            {
                status = Status.DLL_INCORRECT_VERSION;
                return;
            }
            if (initializeOls() == 0)
            {
                status = Status.DLL_INITIALIZE_ERROR;
            }
        }

        private T Export<T>(string name) where T : Delegate
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(module, name));
        }

        public Status GetStatus()
        {
            return status;
        }

        public OlsDllStatus GetDllStatus()
        {
            return (OlsDllStatus)getDllStatus();
        }

        public byte ReadIoPortByte(ushort port)
        {
            return readIoPortByte(port);
        }

        public void WriteIoPortByte(ushort port, byte value)
        {
            writeIoPortByte(port, value);
        }

        public void Dispose()
        {
            if (status == Status.NO_ERROR)
                deinitializeOls();
            if (module != IntPtr.Zero)
                NativeLibrary.Free(module);
        }
    }
}
