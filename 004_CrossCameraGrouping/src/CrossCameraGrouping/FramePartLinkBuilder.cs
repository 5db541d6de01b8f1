/*
 * Turns the detected motion objects of one frame into FramePartLink entries and appends them to a
 * caller's list. All entries share framePartLinkId and frameTime, and each gets a new Guid.
 */
using System;
using System.Collections.Generic;
using Gardalor.Analysis;
using Gardalor.Archiving;

namespace CrossCameraGrouping
{
    internal static class FramePartLinkBuilder
    {
        public static void AddFramePartLinks(Guid framePartLinkId, DateTime frameTime, List<FramePartLink> res, IReadOnlyList<IMotionObjectDescription> detectedObjects)
        {
            for (int i = 0; i < detectedObjects.Count; i++)
            {
                // Each entry must be an ObjectDescription, otherwise the cast throws; null entries
                // and objects without an index are skipped.
                ObjectDescription detectedObject = (ObjectDescription)detectedObjects[i];
                if (detectedObject == null)
                {
                    continue;
                }
                var rect = detectedObject.ObjectRect;
                MotionObjectIndex framePartLinkIndex = detectedObject.Index;
                if (framePartLinkIndex == null)
                {
                    continue;
                }
                var index = new FramePartLink(Guid.NewGuid(), framePartLinkId, frameTime, null, rect, framePartLinkIndex.Serialize(), FramePartLinkType.Motion);
                // Links whose stored index is null are dropped; the list is appended to, never
                // cleared.
                if (index.index != null)
                {
                    res.Add(index);
                }
            }
        }
    }
}
