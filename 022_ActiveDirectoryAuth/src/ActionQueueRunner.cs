/*
 * Runs queued Action delegates one at a time on whichever thread calls Run. Run makes a
 * DispatcherSynchronizationContext pointing back at this runner current on that thread, so code
 * inside an action can find the runner through GetCurrent. Producers call Enqueue; Stop sets a
 * flag and pushes a null item to wake the waiting loop.
 */
using CommonTools.DataQueue;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using System;
using System.Security.Permissions;
using System.Threading;
using Gardalor;
using JetBrains.Annotations;

namespace ActiveDirectoryAuth
{
    internal sealed class ActionQueueRunner
    {
        [NotNull]
        private readonly DataQueue<Action> _actions;
        private volatile bool _finish;
        private readonly ErrorReporter _performanceCriticalLogger = new ErrorReporter("ActionDispatcher", 300000, false);

        public ActionQueueRunner()
        {
            _actions = new DataQueue<Action>(512, false, false);
        }

        [CanBeNull]
        public static ActionQueueRunner GetCurrent() => (SynchronizationContext.Current as DispatcherSynchronizationContext)?.ActionDispatcher;

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.ControlPolicy | SecurityPermissionFlag.ControlEvidence)]
        public void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            var waitHandle = _actions.GetWaitHandle();
            while (!_finish)
            {
                waitHandle.WaitOne();
                Action action = _actions.Dequeue();

                // Null items, such as the one Stop enqueues, only wake the loop so it can re-check
                // _finish.
                if (action != null)
                {
                    try
                    {
                        // An exception from one action is logged, and the loop goes on with the
                        // next item.
                        action();
                    }
                    catch (Exception exception)
                    {
                        AppLog.ExmRWlpQOA(exception, "Error when performing another action");
                    }
                }
            }
        }

        public void Enqueue(Action action)
        {
            _actions.Enqueue(action);
            // Past 256 queued items, each further Enqueue logs the current length, for example
            // 257.
            if (_actions.Count > 256)
            {
                _performanceCriticalLogger.WriteLimitedCountLog("QueueOverload", string.Format("Overloaded command queue, Length: {0}", _actions.Count), false);
            }
        }

        public void Stop()
        {
            // Set before the null wake-up item so the loop sees it once it wakes. Items still
            // queued behind the one being handled are then not run.
            _finish = true;
            _actions.Enqueue(null);
        }
    }
}
