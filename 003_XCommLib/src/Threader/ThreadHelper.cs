/*
 * Reports whether a thread exists and is running, treating null as not alive.
 */
using System.Threading;
using X.CommLib.Logs;
using X.CommLib.Properties;

namespace X.CommLib.Threader
{
    public static class ThreadHelper
    {
        public static bool IsAlive(Thread thread)
        {
            return thread != null && thread.IsAlive;
        }
    }
}
