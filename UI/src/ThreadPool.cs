using System.Threading;

namespace UI
{
    /// <summary>
    /// The program's long-running threads, and the one way to stop a thread.
    /// </summary>
    public static class ThreadPool
    {
        public static Thread Refresh = null;
        public static Thread SetStartSearch = null;

        public static void AbortThread(Thread thread)
        {
            if (thread != null && thread.ThreadState != ThreadState.Aborted)
            {
                thread.Abort();
            }
        }
    }
}
