/*
 * Receiver variant that treats EndOfArchiveException as a normal end. It resets the worker and
 * tells Start to leave its loop.
 */
using System.Threading;

namespace Mp4Boxes
{
    public class EndOfArchiveFrameReceiver : CameraFrameReceiver
    {
        public override void ReceiveOnce(CancellationToken token, out bool bNeedToBreak)
        {
            bNeedToBreak = false;
            try
            {
                // Unlike the base ReceiveOnce, other exceptions are not caught here, so they
                // propagate out of Start after cleanup.
                ReceiveFrames(token);
            }
            catch (Basic.Exceptions.EndOfArchiveException)
            {
                OnEndOfArchive(out bNeedToBreak);
                    
                return;
            }
            finally
            {
                ReleaseResources();
            }
        }

        protected virtual void OnEndOfArchive(out bool bNeedToBreak)
        {
            frameStream.Reset();
            bNeedToBreak = true;
        }
    }
}
