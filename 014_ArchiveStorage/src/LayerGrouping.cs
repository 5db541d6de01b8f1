/*
 * Orders frame sequences by drive and picks a layer by index only when it does not overlap lower
 * layers. GroupByDrive buckets sequences by their folder's Media and sorts each bucket by the X of
 * Frames(). It then orders the buckets by their last, largest-X member. FindLayerAt returns the
 * sequence with the requested folder index only if Overlaps finds no clash with any sequence of
 * lower index. Overlaps reads header times under each sequence's Owner lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    static class LayerGrouping
    {
        public static IEnumerable<List<IFrameSequence>>
            GroupByDrive(IEnumerable<IFrameSequence> layers)
        {
            List<List<IFrameSequence>> groups = layers
                .GroupBy(cacheForOneDescription => cacheForOneDescription.Folder().Media)
                .Select(cacheForOneDescriptions => cacheForOneDescriptions.ToList())
                .ToList();

            groups
                .ForEach(cacheForOneDescriptions =>
                {
                    cacheForOneDescriptions.Sort(CompareByFrames);
                });

            // Compares buckets by their largest X. For example, buckets with X values {1,5} and
            // {3,4} sort as {3,4} first, then {1,5}. Last() is safe because GroupBy never yields
            // an empty group.
            groups.Sort((first, second) => CompareByFrames(first.Last(), second.Last()));

            return groups;
        }

        public static IFrameSequence
            FindLayerAt(List<IFrameSequence> layers, Int32 layerIndex)
        {
            // If several sequences share the index, the first one in list order is chosen.
            IFrameSequence found = layers.FirstOrDefault(oneDescription => oneDescription.Folder().Index == layerIndex);
            if (found == null)
            {
                return null;
            }

            if (layers.Where(description => description.Folder().Index < layerIndex)
                .Any(lowerLayer => Overlaps(found, lowerLayer)))
            {
                return null;
            }

            return found;
        }

        private static Int32
            CompareByFrames(IFrameSequence first, IFrameSequence second)
        {
            Point2D frames = first.Frames();
            return frames.X.CompareTo(second.Frames().X);
        }

        private static Boolean
            Overlaps(IFrameSequence layer, IFrameSequence lowerLayer)
        {
            DateTime lowerBegin;
            DateTime lowerEnd;
            DateTime layerEnd;

            // Each lock is held only while one sequence is read, so the two locks are never held
            // together.
            lock (lowerLayer.Owner())
            {
                // An empty sequence on either side counts as no overlap.
                if (lowerLayer.FrameCount == 0)
                {
                    return false;
                }

                lowerBegin = lowerLayer.FirstFrame().Container.FileHeader.Name.Time;
                lowerEnd = lowerLayer.FirstFrame().Container.FileHeader.Category.Time;
            }

            lock (layer.Owner())
            {
                if (layer.FrameCount == 0)
                {
                    return false;
                }

                layerEnd = layer.FirstFrame().Container.FileHeader.Category.Time;
            }

            // True when either lower time is at or before the layer's end. For example, with lower
            // begin 5, lower end 9 and layer end 7, the result is true because 5 <= 7.
            if (lowerBegin <= layerEnd || lowerEnd <= layerEnd)
            {
                return true;
            }

            return false;
        }
    }
}
