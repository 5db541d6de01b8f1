/*
 * Turns an appearance index into the track description for a search result: its object class and
 * whether that class is known, colours from the signature, an empty region list and the given
 * similarity. Without a signature the class stays All and unknown, with no colours.
 */
using System.Collections.Generic;
using System.Drawing;
using Gardalor.Analysis;
using Timing;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;

namespace CrossCameraGrouping
{
    internal class TrackInfoFactory : ITrackInfoFactory
    {
        public TrackInfo CreateTrackInfo(MotionObjectIndex index, double similarity)
        {
            var mcIndex = (McIndex) index;
            TrackInfo result = new TrackInfo()
            {
                ClassNames = new Dictionary<int, string>(),
                IsClassKnown = false,
                ObjectClass = PossibleClasses.All
            };

            if (mcIndex.ObjectIndex != null)
            {
                result.ObjectClass = mcIndex.ObjectIndex.ObjectClass;
                result.IsClassKnown = mcIndex.GetObjectClass() != PossibleClasses.All;
            }

            result.ClassNames.Add(-1, "");
            result.Colors = new List<Color>();
            var signature = ((McIndex) index).ObjectIndex;
            if (signature != null)
            {
                var colors = new List<ObjectColor>();
                // Persons carry a list of colours and vehicles a single colour.
                if (signature is PersonIndex)
                {
                    colors = ((PersonIndex) signature).Colors;
                }

                if (signature is VehicleIndex)
                {
                    colors.Add(((VehicleIndex) signature).Color);
                }

                foreach (var color in colors)
                {
                    // Channels are scaled from 0–1 to bytes with truncation, so 0.5 becomes 127.
                    result.Colors.Add(Color.FromArgb(255, (byte) (color.R * 255), (byte) (color.G * 255), (byte) (color.B * 255)));
                }
            }

            result.Regions = new List<TrackRegion>();
            result.Similarity = similarity;
            return result;
        }
    }
}
