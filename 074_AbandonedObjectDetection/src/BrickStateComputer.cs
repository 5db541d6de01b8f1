/*
 * Refreshes three brick sources from the same frame and reports, for each one, its result image
 * and whether the refresh produced an update. Each accessor gets its own view of the frame, and it
 * is updated before its state and result are read.
 */
using Analysis.Bricks;

namespace AbandonedObjectDetection
{
    internal class BrickStateComputer : DetectionStrategy
    {
        public override TrackedObjectState Analyze(
            ImageFrame frame,
            BrickSource currentSource,
            BrickSource previousSource,
            BrickSource baseSource)
        {
            var currentView = new ImageView(frame, 0);
            // The casts throw if a source does not implement this accessor interface.
            var current = (IBrickAccessor<BrickKey, BrickData, BrickState>)currentSource;
            current.Update(currentView);
            var isCurrentUpdated = current.GetUpdateState() == UpdateState.Updated;
            var currentImage = (BrickImage)current.GetResult();

            var previousView = new ImageView(frame, 0);
            var previous = (IBrickAccessor<BrickKey, BrickData, BrickState>)previousSource;
            previous.Update(previousView);
            var isPreviousUpdated = previous.GetUpdateState() == UpdateState.Updated;
            var previousImage = (BrickImage)previous.GetResult();

            var baseView = new ImageView(frame, 0);
            var baseAccessor = (IBrickAccessor<BrickKey, BrickData, BrickState>)baseSource;
            baseAccessor.Update(baseView);
            var isBaseUpdated = baseAccessor.GetUpdateState() == UpdateState.Updated;
            var baseImage = (BrickImage)baseAccessor.GetResult();

            // Flags map one to one: current sets IsAbandonedState, previous sets IsStableState and
            // base sets IsFlagged.
            return new TrackedObjectState()
            {
                CurrentTrack = currentImage,
                PreviousTrack = previousImage,
                BaseTrack = baseImage,
                IsAbandonedState = isCurrentUpdated,
                IsStableState = isPreviousUpdated,
                IsFlagged = isBaseUpdated
            };
        }
    }
}
