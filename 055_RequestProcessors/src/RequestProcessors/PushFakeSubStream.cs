/*
 * A substream with no real connection: it reports itself ready, has nothing to clean up, and its
 * run loop just idles until cancelled.
 */
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    /// <summary>
    /// Fake substream class for PushAgent
    /// </summary>
    public class PushFakeSubStream : ServerCore.SubStreamBase
    {
        public PushFakeSubStream(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
        }

        protected override bool IsReady()
        {
            return true;
        }

        protected override void CleanUp()
        {
        }

        protected override void RunUntilCancelled(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Because it polls every 100 ms, the loop notices cancellation within about that
                // time.
                Thread.Sleep(100);
            }
        }

        protected override string GetStatusMessage()
        {
            // Fixed status text, since there is no connection state to report.
            return "PushFakeSubStream has no real connection.";
        }
    }
}
