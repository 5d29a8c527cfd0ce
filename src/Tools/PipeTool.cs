using System.IO.Pipes;
using Miteren.Views.Windows;

namespace Miteren.Tools
{
    /// <summary>
    /// Single instance through a named pipe: the running Miteren listens, and a later start that
    /// reaches it brings the running window up instead of starting again.
    /// </summary>
    internal class PipeTool
    {
        private const string PipeName = "Miteren";
        /// <summary>
        /// Milliseconds. If no server answers in that time, Connect throws and ConnectServer
        /// returns false. Any other failure also returns false.
        /// </summary>
        private const int ConnectTimeout = 500;
        private static CancellationTokenSource cancellation;

        public static bool ConnectServer()
        {
            try
            {
                // The connection is the whole message. Nothing is written, and the server acts on
                // the connection alone.
                using var client = new NamedPipeClientStream(".", PipeName, PipeDirection.Out);
                client.Connect(ConnectTimeout);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void StartServer()
        {
            cancellation = new CancellationTokenSource();
            var token = cancellation.Token;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        // A new server is made for each connection, and the using disposes it
                        // before the next wait, so one client is served at a time.
                        using var server = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                        // Free cancels this wait. The OperationCanceledException is caught and
                        // logged below, and then the loop ends.
                        await server.WaitForConnectionAsync(token);
                        ConsoleLogHelper.WriteLine("another start of miteren");
                        MainWindow.ShowMiteRen();
                    }
                    catch (Exception ex)
                    {
                        ConsoleLogHelper.WriteError(ex.Message);
                    }
                }
            });
        }

        public static void Free()
        {
            // Does nothing if StartServer was never called.
            cancellation?.Cancel();
        }
    }
}
