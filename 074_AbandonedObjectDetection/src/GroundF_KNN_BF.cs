/*
 * Runs three bricks as a chain: the source brick processes the frame, the intermediate brick
 * processes the source output, and the target brick processes the intermediate output. Each
 * brick's Ready state sets one flag in the returned TrackedObjectState. ImmediateDetectionStrategy
 * runs all three bricks on every call. IntervalDetectionStrategy runs the source brick on every
 * call, the intermediate brick on even calls, and the target brick on every fourth call. It keeps
 * a call counter, so one instance belongs to one frame stream.
 */
using Analysis.Bricks;
using System.Diagnostics;
using CommonTools;

namespace AbandonedObjectDetection
{
    internal abstract class DetectionStrategy
    {
        protected DetectionStrategy() { }
        public abstract TrackedObjectState Analyze(ImageFrame frame, BrickSource source, BrickSource intermediate, BrickSource target);
    }

    internal class IntervalDetectionStrategy : DetectionStrategy
    {
        /// <summary>
        /// Counts Analyze calls and decides which stages run on each call.
        /// </summary>
        private int counter;

        public IntervalDetectionStrategy()
        {
            counter = 0;
        }

        public override TrackedObjectState Analyze(ImageFrame frame, BrickSource source, BrickSource intermediate, BrickSource target)
        {
            // Incremented before the checks, so call 1 runs only the source brick. Call 2 adds the
            // intermediate brick, and call 4 runs all three.
            counter++;
            // Flags start false and the tracks stay unset, so an early return reports only the
            // stages that actually ran.
            var result = new TrackedObjectState() { IsAbandonedState = false, IsStableState = false, IsFlagged = false };
            if (!IsSrcAlgorithmsNeedToBeLaunched())
            {
                return result;
            }

            var sourceBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)source;
            sourceBrick.Process(new ImageView(frame, 0));
            bool abandoned = sourceBrick.GetUpdateState() == UpdateState.Ready;
            result.IsAbandonedState = abandoned;

            if (!IsGFAlgorithmsNeedToBeLaunched())
            {
                return result;
            }

            // The intermediate brick only sees every second source output.
            var current = (BrickImage)sourceBrick.GetOutput();
            result.CurrentTrack = current;

            var intermediateBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)intermediate;
            intermediateBrick.Process(new ImageView(current.GetFrame(), 0));
            bool stable = intermediateBrick.GetUpdateState() == UpdateState.Ready;
            result.IsStableState = stable;

            if (!IsGFGMNeedToBeLaunched())
            {
                return result;
            }

            var previous = (BrickImage)intermediateBrick.GetOutput();
            result.PreviousTrack = previous;

            var targetBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)target;
            targetBrick.Process(new ImageView(previous.GetFrame(), 0));
            bool flagged = targetBrick.GetUpdateState() == UpdateState.Ready;
            var baseTrack = (BrickImage)targetBrick.GetOutput();

            result.IsFlagged = flagged;
            result.BaseTrack = baseTrack;
            return result;
        }

        private static bool IsSrcAlgorithmsNeedToBeLaunched()
        {
            // Always true, so the source brick runs on every call.
            return true;
        }

        private bool IsGFAlgorithmsNeedToBeLaunched()
        {
            return (counter % 2 == 0);
        }

        private bool IsGFGMNeedToBeLaunched()
        {
            // Every multiple of 4 is even, so the target brick always runs on a call where the
            // intermediate brick has just produced output.
            return (counter % 4 == 0);
        }
    }

    internal class ImmediateDetectionStrategy : DetectionStrategy
    {
        /// <summary>
        /// Has no state. Each brick's output is read and passed on whether or not that brick
        /// reports Ready.
        /// </summary>
        public override TrackedObjectState Analyze(ImageFrame frame, BrickSource source, BrickSource intermediate, BrickSource target)
        {
            var sourceBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)source;
            sourceBrick.Process(new ImageView(frame, 0));
            bool abandoned = sourceBrick.GetUpdateState() == UpdateState.Ready;
            var current = (BrickImage)sourceBrick.GetOutput();

            var intermediateBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)intermediate;
            intermediateBrick.Process(new ImageView(current.GetFrame(), 0));
            bool stable = intermediateBrick.GetUpdateState() == UpdateState.Ready;
            var previous = (BrickImage)intermediateBrick.GetOutput();

            var targetBrick = (IBrickAccessor<BrickKey, BrickData, BrickState>)target;
            targetBrick.Process(new ImageView(previous.GetFrame(), 0));
            bool flagged = targetBrick.GetUpdateState() == UpdateState.Ready;
            var baseTrack = (BrickImage)targetBrick.GetOutput();

            return new TrackedObjectState()
            {
                CurrentTrack = current,
                PreviousTrack = previous,
                BaseTrack = baseTrack,
                IsAbandonedState = abandoned,
                IsStableState = stable,
                IsFlagged = flagged
            };
        }
    }
}
