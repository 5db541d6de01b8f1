using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class TimedAction
    {
        public TimedAction()
        {
        }

        public TimedAction(string channelId, Action arg1)
        {
            ChannelId = channelId;
            Arg1 = arg1;
        }

        public string ChannelId { get; set; }
        public Action Arg1 { get; set; }

        /// <summary>Runs the action once after the timeout (ms), unless cancelled before; its failure is logged under its name.</summary>
        public void RunAfter(int timeoutMs)
        {
            _timer?.Dispose();
            _timer = new System.Threading.Timer(_ => Run(), null, timeoutMs, System.Threading.Timeout.Infinite);
        }

        private void Run()
        {
            try
            {
                Arg1?.Invoke();
            }
            catch (Exception exception)
            {
                AppEnvironment.ErrorLog.LogException(exception, ChannelId);
            }
        }

        private System.Threading.Timer _timer;
        /// <summary>Cancels the pending run.</summary>
        public void Cancel() { _timer?.Dispose(); _timer = null; }
    }
}
