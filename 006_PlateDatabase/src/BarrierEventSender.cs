/*
 * Forwards barrier up/down commands from a queue to an event delegate on a dedicated background
 * thread, and can issue a timed automatic close. Producers obtain the queue via GetCommandQueue
 * and enqueue commands; Start launches the worker, which polls the queue with a 500 ms wait and
 * passes each command on. An automatically generated up command can arm a timer that later sends a
 * down command by itself. Dispose stops the loop, discards pending commands and waits for the
 * worker to end.
 */
using System;
using System.Threading;
using Gardalor.Action_;
using AppEnvironment;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using Framework;

namespace PlateDatabase
{
    internal class BarrierEventSender : IDisposable
    {
        private readonly GenerateEventDelegate _generateEventDelegate;
        private readonly TimeSpan _barrierAutomaticCloseTime;
        private readonly bool _isSupportAutoClose;

        private Thread _sendBarrierEventsThread;
        /// <summary>
        /// Volatile so that the worker sees Dispose clearing it without extra locking.
        /// </summary>
        private volatile bool _isStart;
        private readonly DataQueue<CmdBarrierEvent> _barrierCmdEvents;

        #region Ctor & CtrlM

        public BarrierEventSender(GenerateEventDelegate generateEventDelegate, ChannelSettings channelSettings)
        {
            _generateEventDelegate = generateEventDelegate;
            _barrierCmdEvents = new DataQueue<CmdBarrierEvent>(4, false, false);
            _barrierAutomaticCloseTime = TimeSpan.FromSeconds(channelSettings.PluginBarrierAutomaticCloseTimeDely);
            _isSupportAutoClose = !channelSettings.IsBarrierSupportAutoClose;
        }

        #endregion
        #region Accessors

        public DataQueue<CmdBarrierEvent> GetCommandQueue() => _barrierCmdEvents;

        #endregion

        public void Start()
        {
            // A second call while running returns early, so only one worker thread is created.
            if (_isStart) return;
            _isStart = true;

            _sendBarrierEventsThread = new Thread(SendBarrierEventsThread)
            {
                IsBackground = true,
                Name = "BarrierCommand",
                Priority = ThreadPriorityHelper.GetWorkerPriority()
            };
            _sendBarrierEventsThread.Start();
        }

        #region Other

        private void SendBarrierEventsThread()
        {
            try
            {
                var previousCmdUp = false;
                var prevDt = DateTime.UtcNow;

                while (_isStart)
                {
                    try
                    {
                    // The timeout is only checked between dequeues, so a close can fire up to
                    // about 500 ms late; for example, with a 10 s delay, an armed up at t=0 closes
                    // somewhere between t=10 s and roughly t=10.5 s.
                    if (previousCmdUp && DateTime.UtcNow.Subtract(prevDt) > _barrierAutomaticCloseTime)
                    {
                        previousCmdUp = false;

                        var cmdDownBarrierEvent = new CmdDownBarrierEvent("Automatic Close By TimeOut", true);
                        _generateEventDelegate(cmdDownBarrierEvent, false);
                        // Restarts the loop so that _isStart is tested again before waiting on the
                        // queue.
                        continue;
                    }

                    var cmd = GetCommandQueue().Dequeue(500);
                    // A null result from the timed wait is skipped, and so is any command taken
                    // after shutdown began.
                    if (cmd == null || !_isStart) continue;

                    var cmdUp = cmd as CmdUpBarrierEvent;
                    if (cmdUp != null)
                    {
                        _generateEventDelegate(cmdUp, false);

                        // A manual up command cancels any pending automatic close. An automatic
                        // one arms the timer from its own EventTime.
                        if (!cmdUp.IsGeneratedAutomatic)
                        {
                            previousCmdUp = false;
                        }
                        else if (_isSupportAutoClose)
                        {
                            prevDt = cmdUp.EventTime;
                            previousCmdUp = true;
                        }
                    }

                    var cmdDown = cmd as CmdDownBarrierEvent;
                    if (cmdDown != null)
                    {
                        // Any down command disarms the timer, so no duplicate close follows.
                        previousCmdUp = false;
                        _generateEventDelegate(cmdDown, false);
                    }
                    }
                    catch (Exception ex) when (!(ex is ThreadAbortException))
                    {
                        LogHelper.Logger.Debug(ex, "Barrier EventSender");
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                LogHelper.Logger.Debug(exception, "Barrier EventSender Thread Aborted");
            }
            catch (Exception exception)
            {
                LogHelper.Logger.Debug(exception, "Barrier EventSender");
            }
        }

        public void Dispose()
        {
            _isStart = false;
            
            GetCommandQueue().Clear();

            if (_sendBarrierEventsThread != null && _sendBarrierEventsThread.IsAlive)
            {
                // The loop notices the cleared flag within one 500 ms dequeue wait. The join is
                // bounded at 120 s.
                _sendBarrierEventsThread.Join(120000);
            }
        }

        #endregion
    }
}
