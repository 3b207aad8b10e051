/*
 * Runs a parameterless delegate on a new background thread and waits up to timeout for it. If Join
 * times out, the thread is aborted and the method returns false. Because the thread is a
 * background thread, it does not keep the process alive.
 */
using System;
using System.Threading;

namespace NewsSpider.Utility
{
    /// <summary>
    /// 超时控制类
    /// </summary>
    public class OverTimeCntrol
    {
        public delegate void Delegate();

        /// <summary>
        /// 在单独的线程中执行方法：在时限内结束返回true，超时则停止该线程并返回false
        /// </summary>
        public static bool CallFuncThread(Delegate func, TimeSpan timeout, object objParam)
        {
            Thread thread = new Thread(new ThreadStart(func));
            thread.IsBackground = true;
            thread.Start();
            if (thread.Join(timeout))
            {
                return true;
            }
            thread.Abort();
            return false;
        }
    }
}
