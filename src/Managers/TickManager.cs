/*
 * Holds one shared DispatcherTimer that ticks once per second. Initialize must run before Timer is
 * read or Free is called; until then the field is null.
 */
using System.Windows.Threading;


namespace Miteren.Managers
{
    class TickManager
    {
        private static TickManager? instance;
        private static DispatcherTimer timer;

        public static DispatcherTimer Timer
        {
            get { return timer; }
        }

        public static void Initialize()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
        }

        public static void Free()
        {
            timer.Stop();
        }
    }
}
