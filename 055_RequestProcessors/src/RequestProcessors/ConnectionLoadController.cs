/*
 * Controls connection load by keeping a backlog of pending messages. AddMsg grows the backlog, and
 * SetSpeed reports how many were handled in a period, from which a load ratio of backlog over
 * handled is computed. Controller labels readings above 1.2 as overloaded, and PrimaryController
 * adjusts Ratio, which is capped at 10. Two overloaded readings raise Ratio and fire the overload
 * handlers, and runs of light readings lower it back toward 1. Once an overload fires, evaluation
 * is suspended until the backlog drains to zero or Reset runs, which then fires the recovery
 * handlers.
 */
using System;
using Gardalor.ClientServer.WebSockets;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    partial class ConnectionLoadController : IPlaybackControl, IAnalyticsLifecycle, ConnectionLoadMonitor
    {
        /// <summary>
        /// Guards _muchMsg and _recoveryInProgress in AddMsg, SetSpeed and Reset. Controller and
        /// the methods it calls run after this lock is released.
        /// </summary>
        private readonly object _lockObj = new object();

        /// <summary>
        /// Pending message backlog, which is grown by AddMsg and reduced by SetSpeed.
        /// </summary>
        private int _muchMsg;
        private double _lastLoadRatio;
        private double _ratio;

        /// <summary>
        /// Counts overloaded readings in a row, and a second one triggers an escalation.
        /// </summary>
        private uint _brocken;
        /// <summary>
        /// Counts light readings within the current step-down cycle of three.
        /// </summary>
        private uint _mostUnbrocken;
        /// <summary>
        /// Counts light readings since the last overload or UndoAll, and snaps Ratio to 1 when it
        /// reaches 10.
        /// </summary>
        private uint _endureRecoveryCount;

        private bool _recoveryInProgress;

        private ConnectionOverloadStatus _connectionStatus;

        private Action _overloadHandler;
        private Action _recoveryHandler;

        public double Ratio => _ratio;

        /// <summary>
        /// The setter caps the value, so assigning 12 stores 10.
        /// </summary>
        private double _Ratio
        {
            get => _ratio;
            set { _ratio = Math.Min(value, 10d); }
        }

        public ConnectionOverloadStatus ConnectionStatus => _connectionStatus;

        private ConnectionOverloadStatus _ConnectionStatus
        {
            get => _connectionStatus;
            set { _connectionStatus = value; }
        }

        /// <summary>
        /// Despite the name, this adds a handler to the overload event fired by MayBeOvernation and
        /// MayBeNormal.
        /// </summary>
        public void SubscribeCompleted(Action handler)
        {
            _overloadHandler += handler;
        }

        public void UnsubscribeCompleted(Action handler)
        {
            _overloadHandler -= handler;
        }

        /// <summary>
        /// Adds a handler to the recovery event, which fires when the backlog drains to zero or
        /// when Reset ends a recovery.
        /// </summary>
        public void SubscribeStopped(Action handler)
        {
            _recoveryHandler += handler;
        }

        public void UnsubscribeStopped(Action handler)
        {
            _recoveryHandler -= handler;
        }

        public void AddMsg(int countOfMsg)
        {
            lock (_lockObj)
            {
                _muchMsg += countOfMsg;
            }
        }

        public void SetSpeed(int countOfMsg)
        {
            double loadRatio;

            lock (_lockObj)
            {
                // Raising the backlog to at least countOfMsg keeps the later subtraction from
                // going below zero.
                _muchMsg = Math.Max(_muchMsg, countOfMsg);

                // Example: a backlog of 30 with 10 handled gives 3.0. When 0 are handled, the
                // divisor becomes 1.
                loadRatio = (double) Math.Max(_muchMsg, 1) /
                            Math.Max(countOfMsg, 1);

                _muchMsg -= countOfMsg;

                // Ending a recovery skips Controller for this reading, so the drained period is
                // never classified.
                if (_muchMsg == 0 && _recoveryInProgress)
                {
                    _recoveryInProgress = false;
                    _recoveryHandler?.Invoke();
                    return;
                }
            }

            Controller(loadRatio);
        }

        public void Reset()
        {
            lock (_lockObj)
            {
                _muchMsg = 0;
                _Ratio = 1d;

                if (_recoveryInProgress)
                {
                    _recoveryInProgress = false;
                    _recoveryHandler?.Invoke();
                }
            }
        }

        private void Controller(double loadRatio)
        {
            // Example: a ratio of 1.25 is Overloaded, while 1.2 is Normal.
            var _status = loadRatio > 1.2
                ? ConnectionOverloadStatus.Overloaded
                : ConnectionOverloadStatus.Normal;

            _ConnectionStatus = _status;
            _lastLoadRatio = loadRatio;

            PrimaryController();
        }

        private void PrimaryController()
        {
            if (_recoveryInProgress)
            {
                return;
            }

            if (Ratio > 1d)
            {
                // Readings below 1.1 count as light even if they were labelled Overloaded, because
                // this check comes before the status check.
                if (_lastLoadRatio < 1.1)
                {
                    MayBeRecovery();
                    return;
                }

                if (ConnectionStatus == ConnectionOverloadStatus.Overloaded)
                {
                    MayBeNormal();
                    return;
                }

                UndoAll();
            }
            else
            {
                // At the base Ratio, two overloaded readings escalate. A single Normal reading
                // resets the count through UndoAll.
                if (ConnectionStatus == ConnectionOverloadStatus.Overloaded)
                {
                    _brocken++;
                    if (_brocken >= 2)
                    {
                        MayBeOvernation();
                    }
                }
                else
                {
                    UndoAll();
                }
            }
        }

        private void MayBeOvernation()
        {
            _brocken = 0;
            _mostUnbrocken = 0;

            // Example: a last ratio of 3.5 gives Ratio 3.5, and 1.5 gives Ratio 2.
            _Ratio = Math.Max(_lastLoadRatio, 2d);
            _recoveryInProgress = true;

            _overloadHandler?.Invoke();
        }

        private void MayBeRecovery()
        {
            _brocken = 0;
            _mostUnbrocken++;

            _endureRecoveryCount++;
            // Every third light reading steps Ratio down. Example: a Ratio of 4 becomes min(3.2,
            // 3.5) = 3.2, and 1.2 becomes min(0.96, 0.7), which is then clamped to 1.
            if (_mostUnbrocken >= 3)
            {
                // _endureRecoveryCount keeps growing across cycles, so the cycle during which it
                // reaches 10 resets Ratio straight to 1.
                if (_endureRecoveryCount >= 10)
                {
                    _endureRecoveryCount = 0;
                    _Ratio = 1d;
                }
                else
                {
                    _Ratio = Math.Min(
                        Ratio * 0.8,
                        Ratio - 0.5);

                    if (Ratio <= 1d)
                    {
                        _Ratio = 1d;
                    }
                }

                _mostUnbrocken = 0;
            }
        }

        private void MayBeNormal()
        {
            _mostUnbrocken = 0;
            _endureRecoveryCount = 0;

            _brocken++;
            if (_brocken < 2)
            {
                return;
            }

            _recoveryInProgress = true;
            _overloadHandler?.Invoke();

            _brocken = 0;
            // Example: a Ratio of 2 with a last ratio of 4 gives 2 × √4 = 4, and the setter still
            // caps the result at 10.
            _Ratio = Ratio * Math.Pow(_lastLoadRatio, 0.5);
        }

        /// <summary>
        /// Clears only the counters and leaves Ratio and the recovery flag unchanged.
        /// </summary>
        private void UndoAll()
        {
            _brocken = 0;
            _mostUnbrocken = 0;
            _endureRecoveryCount = 0;
        }
    }
}
