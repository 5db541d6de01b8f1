using System.Collections.Generic;
using System.Drawing;
using Gardalor.Analysis;
using Timing;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Builds a track summary from an index: class, whether the class is specific, colors scaled
    /// from 0..1 to 0..255, and the similarity.
    /// </summary>
    internal class TrackInfoFactory : ITrackInfoFactory
    {
        public TrackInfo CreateTrackInfo(MotionObjectIndex index, double similarity)
        {
            var mcIndex = (McIndex) index;
            TrackInfo result = new TrackInfo()
            {
                iYgueh8ZYo = new Dictionary<int, string>(),
                fsquAheyPd = false,
                D47u5R1ek8 = PossibleClasses.All
            };

            // Without a signature the class stays All and the flag stays false.
            if (mcIndex.ObjectIndex != null)
            {
                result.D47u5R1ek8 = mcIndex.ObjectIndex.ObjectClass;
                result.fsquAheyPd = mcIndex.GetObjectClass() != PossibleClasses.All;
            }

            result.iYgueh8ZYo.Add(-1, "");
            result.Fv9uiZvb2g = new List<Color>();
            var signature = ((McIndex) index).ObjectIndex;
            if (signature != null)
            {
                var colors = new List<ObjectColor>();
                // Person colors are taken as the same list as the signature holds, so a vehicle
                // match would add to that list; the two type checks are not exclusive.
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
                    result.Fv9uiZvb2g.Add(Color.FromArgb(255, (byte) (color.R * 255), (byte) (color.G * 255), (byte) (color.B * 255)));
                }
            }

            result.BYRuF8uCWS = new List<TrackRegion>();
            result.L0Wu0SktBn = similarity;
            return result;
        }
    }
}
