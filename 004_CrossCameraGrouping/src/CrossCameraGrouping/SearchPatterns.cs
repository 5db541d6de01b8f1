// How a search's patterns are read back into indexes, and the end of a
// cross-camera step's channel (the other half of the partial CrossCameraTrackingStepRequestProcessor).
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis;
using Gardalor.Analysis.CrossCameraTracking;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;

namespace CrossCameraGrouping
{
    internal static class SearchPatterns
    {
        /// <summary>The pattern's index, read once through the registered index formats; null when unreadable.</summary>
        public static MotionObjectIndex GetDeserializedIndex(this IndexatorPattern pattern)
        {
            if (pattern.Deserialized == null)
                pattern.Deserialized = Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(pattern.Index);
            return (MotionObjectIndex)pattern.Deserialized;
        }

        /// <summary>Every readable pattern is matched as it is.</summary>
        public static void ConstructPatternIndexes(this InteractiveSearchIndexatorParams searchParams)
        {
            searchParams.DeserializedPatternIndexes = searchParams.ObjectPatterns.Select(p => p.GetDeserializedIndex()).Where(i => i != null).ToList();
        }

        /// <summary>The patterns are matched through the representatives the classification factory picks.</summary>
        public static void ConstructAverageIndexes(this InteractiveSearchIndexatorParams searchParams, Timing.IClassificationFactory classificationFactory)
        {
            var selected = new List<MotionObjectIndex>();
            classificationFactory.SelectIndexes(searchParams.ObjectPatterns, ref selected);
            searchParams.DeserializedPatternIndexes = selected;
        }
    }

    internal partial class CrossCameraTrackingStepRequestProcessor
    {
        /// <summary>
        /// A channel's search ended: the next channel's search starts; after the last one the final
        /// status goes to the client and the work is done.
        /// </summary>
        private void SearchFinishedProcessing(FrameQueueItem motionSearchResult, CrossCameraTrackingProcessStepRequest request)
        {
            if (processedChannelsCount < channelsCount)
            {
                CreateMotionProcess(request);
                return;
            }
            _dataForSend.Enqueue(motionSearchResult.searchResults);
            _seatchFinishEventSended = true;
        }
    }
}
