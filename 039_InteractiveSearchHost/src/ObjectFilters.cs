/*
 * Narrows a list of detected objects to those within inclusive width and height bounds; human
 * objects must also have a pixel aspect ratio strictly between 0.1 and 0.6.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.Analysis;

namespace InteractiveSearchHost
{
    internal static class ObjectFilters
    {
        public static List<IMotionObjectDescription> FilterObjects(IReadOnlyList<IMotionObjectDescription> objects, Size frameSize, Size minSize, Size maxSize)
        {
            var sizeFilteredResult = new List<IMotionObjectDescription>();
            foreach (var obj in objects)
            {
                if (!IsWithinSizeRange(obj.ObjectRect, minSize, maxSize))
                    continue;
                // An exception from HasValidAspectRatio is not caught here and propagates to the
                // caller.
                if (obj.Index.GetObjectClass() == PossibleClasses.Human && !HasValidAspectRatio(obj.ObjectRect, frameSize, 0.1, 0.6))
                        continue;
                sizeFilteredResult.Add(obj);
            }
            return sizeFilteredResult;
        }
        public static bool IsWithinSizeRange(Rect rect, Size minSize, Size maxSize)
        {
            return rect.Width >= minSize.Width && rect.Width <= maxSize.Width && rect.Height >= minSize.Height && rect.Height <= maxSize.Height;
        }

        /// <summary>
        /// Rect sizes are fractions of the frame, so multiplying by frameSize gives pixels: width
        /// 0.05 and height 0.2 in a 1920x1080 frame give 96/216, about 0.44, which passes.
        /// </summary>
        public static bool HasValidAspectRatio(Rect rect, Size frameSize, double minRatio, double maxRatio)
        {
            var hUnited = rect.Height * frameSize.Height;
            // A zero rect height or zero frame height both make this zero and throw.
            if (hUnited == 0)
                throw new DivideByZeroException("object height cannot be zero");
            var ratio = rect.Width * frameSize.Width / hUnited;
            return ratio > minRatio && ratio < maxRatio;
        }
    }
}
