/*
 * Starts a background thread as soon as a wrapper is created and passes it a ThreadArgs that holds
 * a cancellation token and an optional parameter. The constructor is private, so instances come
 * only from the static Run and RunWithParameter factories, which store the settings and then call
 * the private Run at once. Stopping is cooperative: Stop and CancelAndJoin only cancel the token,
 * which the work function has to check. InterruptAndStop also interrupts a thread that is blocked
 * in a wait. Join, TryJoin and CancelAndJoin let the caller wait for the thread to finish.
 */
using System.Threading;

namespace Gardalor.Util
{
    public class ThreadWrapper
    {
        private readonly ThreadWorkFunc _threadWorkFunc;
        private readonly string _threadName;
        private readonly int _threadMaxStackSize;
        private readonly ThreadPriority _threadPriority;
        private Thread _thread;
        /// <summary>
        /// Its token goes to the thread in Run, and the stop methods cancel it. A cancelled source
        /// stays cancelled.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private ThreadWrapper(ThreadWorkFunc threadWorkFunc, string threadName, ThreadPriority threadPriority, int threadMaxStackSize)
        {
            _threadWorkFunc = threadWorkFunc;
            _threadName = threadName;
            _threadPriority = threadPriority;
            _threadMaxStackSize = threadMaxStackSize;
        }

        /// <summary>
        /// Reads the live Thread, so this turns false once the work function returns.
        /// </summary>
        public bool IsAlive => _thread.IsAlive;

        public int ManagedThreadId => _thread.ManagedThreadId;

        public string Name => _thread.Name;

        public static ThreadWrapper Run(ThreadWorkFunc threadWorkFunc, string threadName, ThreadPriority threadPriority, int threadMaxStackSize)
        {
            var result = new ThreadWrapper(threadWorkFunc, threadName, threadPriority, threadMaxStackSize);
            result.Run(null);
            return result;
        }

        public static ThreadWrapper Run(ThreadWorkFunc threadWorkFunc, string threadName, ThreadPriority threadPriority)
        {
            return Run(threadWorkFunc, threadName, threadPriority, 0);
        }

        public static ThreadWrapper Run(ThreadWorkFunc threadWorkFunc, string threadName, int threadMaxStackSize)
        {
            return Run(threadWorkFunc, threadName, ThreadPriority.Normal, threadMaxStackSize);
        }

        public static ThreadWrapper Run(ThreadWorkFunc threadWorkFunc, string threadName)
        {
            return Run(threadWorkFunc, threadName, ThreadPriority.Normal, 0);
        }

        public static ThreadWrapper Run(ThreadWorkFunc threadWorkFunc)
        {
            return Run(threadWorkFunc, null, ThreadPriority.Normal, 0);
        }

        public static ThreadWrapper RunWithParameter(object parameter, ThreadWorkFunc threadWorkFunc, string threadName, ThreadPriority threadPriority, int threadMaxStackSize)
        {
            var result = new ThreadWrapper(threadWorkFunc, threadName, threadPriority, threadMaxStackSize);
            result.Run(parameter);
            return result;
        }

        public static ThreadWrapper RunWithParameter(object parameter, ThreadWorkFunc threadWorkFunc, string threadName, ThreadPriority threadPriority)
        {
            var result = new ThreadWrapper(threadWorkFunc, threadName, threadPriority, 0);
            result.Run(parameter);
            return result;
        }

        public static ThreadWrapper RunWithParameter(object parameter, ThreadWorkFunc threadWorkFunc, string threadName, int threadMaxStackSize)
        {
            var result = new ThreadWrapper(threadWorkFunc, threadName, ThreadPriority.Normal, threadMaxStackSize);
            result.Run(parameter);
            return result;
        }

        public static ThreadWrapper RunWithParameter(object parameter, ThreadWorkFunc threadWorkFunc, string threadName)
        {
            var result = new ThreadWrapper(threadWorkFunc, threadName, ThreadPriority.Normal, 0);
            result.Run(parameter);
            return result;
        }

        /// <summary>
        /// Cancels even if the thread has already ended, then waits. It returns false if the thread
        /// is still running after timeoutMs, and Timeout.Infinite waits without limit.
        /// </summary>
        public bool CancelAndJoin(int timeoutMs)
        {
            _cancellationTokenSource.Cancel();
            return _thread.Join(timeoutMs);
        }

        /// <summary>
        /// Does nothing for a finished thread. Interrupt makes a thread that is blocked in Sleep,
        /// Wait or Join throw ThreadInterruptedException, or do so at its next block, and the token
        /// is then cancelled as well.
        /// </summary>
        public void InterruptAndStop()
        {
            if (_thread.IsAlive) {
                _thread.Interrupt();
                _cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Only signals cancellation and does not wait, so call Join afterwards if completion
        /// matters.
        /// </summary>
        public void Stop()
        {
            if (_thread.IsAlive) {
                _cancellationTokenSource.Cancel();
            }
        }

        public bool Join(int timeoutMs)
        {
            return _thread.Join(timeoutMs);
        }

        /// <summary>
        /// Returns true when the thread has already finished, and also when the calling thread is
        /// interrupted during the wait, because that exception is swallowed. It returns false only
        /// on a timeout.
        /// </summary>
        public bool TryJoin(int timeoutMs)
        {
            if (_thread.IsAlive) {
                try
                {
                    return _thread.Join(timeoutMs);
                }
                
                catch (ThreadInterruptedException)
                {
                }
            } 
            return true;
        }
        
        private void Run(object parameter)
        {
            // A stack size of 0 picks the constructor without a stack size, which gives the
            // default stack.
            if (_threadMaxStackSize != 0) {
                _thread = new Thread(obj => _threadWorkFunc((ThreadArgs)obj), _threadMaxStackSize);
            } else {
                _thread = new Thread(obj => _threadWorkFunc((ThreadArgs)obj));
            }
            // Background threads do not keep the process alive at exit.
            _thread.IsBackground = true;
            _thread.Priority = _threadPriority;
            if (_threadName != null) {
                _thread.Name = _threadName;
            }
            // The token and the parameter travel together as one ThreadArgs object, which the
            // lambda casts back before it calls the work function.
            var threadArgs = new ThreadArgs(_cancellationTokenSource.Token, parameter);
            _thread.Start(threadArgs);
        }
    }
}
