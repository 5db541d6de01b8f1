/*
 * Runs a reconnect loop around a cancellable worker. Start repeats ReceiveOnce until the token is
 * cancelled, the worker reports it is running, or ReceiveOnce asks to stop. Each attempt first
 * waits, with a growing delay, until the worker's TryCancel succeeds, and then initializes and
 * resumes it. The worker is shut down and paused after every attempt. Exceptions are logged and
 * swallowed, so the loop keeps going. Subclasses adjust backoffDelay and reconnectInterval.
 */
using System;
using System.Threading;


namespace Mp4Boxes
{
    public class CameraFrameReceiver : IWorkerRunner
    {
        public void Start(ICancellableWorker substream, CancellationToken token)
        {
            this.frameStream = substream;
            const int ShiftMS = 500;
            // The random extra delay is drawn once per Start and added to reconnectInterval. By
            // default that gives 15000 plus a value between 500 and 1000.
            int additionalTimeReconnect = RandomHelper.NextInRange(ShiftMS, 1000);

            ThrottleTimer watchDog = null;
            
            while (!token.IsCancellationRequested && !frameStream.IsRunning)
            {
                // The first pass only creates the timer, and each later pass calls Throttle before
                // retrying.
                if (watchDog == null)
                {
                    watchDog = new ThrottleTimer(reconnectInterval + additionalTimeReconnect);
                }
                else
                    watchDog.Throttle();

                ReceiveOnce(token: token, out bool needToBreak);
                if (needToBreak)
                    return;
            }
        }

        public virtual void ReceiveOnce(CancellationToken token, out bool bNeedToBreak)
        {
            bNeedToBreak = false;
            try
            {
                try
                {
                    ReceiveFrames(token);
                }
                finally
                {
                    // Runs even when ReceiveFrames throws, so the worker is shut down and paused
                    // before the outer catch logs the error.
                    ReleaseResources();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error connected or receiving frames");
            }
        }

        protected virtual void ReceiveFrames(CancellationToken token)
        {
            WaitWithBackoff(token);
            
            frameStream.Initialize();
            frameStream.Resume(token);
        }

        protected void WaitWithBackoff(CancellationToken token)
        {
            while (!token.IsCancellationRequested && !frameStream.TryCancel(token))
            {
                frameStream.Pause();
                
                frameStream.SetPriority(backoffDelay);
                
                Thread.Sleep(backoffDelay + RandomHelper.NextInRange(50,500));
                
                // Starting from 1000 ms, the delay doubles to 2000, 4000, 8000 and 16000, then
                // stays at 32000; each sleep also adds 50 to 500 ms of random time.
                if (backoffDelay < 32000)
                    backoffDelay *= 2;
            }

            // Reset after the loop, so the next attempt starts again from 1000 ms.
            backoffDelay = 1000;
        }

        protected virtual void ReleaseResources()
        {
            frameStream.Shutdown();
            frameStream.Pause();
        }

        protected ICancellableWorker frameStream;
        protected int backoffDelay = 1000;
        protected int reconnectInterval = 15000;
    }
}
