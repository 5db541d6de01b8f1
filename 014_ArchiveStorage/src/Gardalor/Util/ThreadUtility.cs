using System.Threading;

namespace Gardalor.Util.ThreadUtility
{
    public static class ThreadUtility
    {
        /// <summary>
        /// Lowers the calling thread's priority for long background work (backups, restores).
        /// </summary>
        public static void EnterBackgroundProcessingMode()
        {
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            Thread.CurrentThread.IsBackground = true;
        }
    }
}
