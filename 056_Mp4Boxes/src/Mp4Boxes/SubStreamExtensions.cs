/*
 * Tells whether a substream's additional parameters contain "-stats" anywhere, ignoring case; null
 * parameters give false.
 */
using System;

using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    internal static class SubStreamExtensions
    {
        public static bool HasStatsParameter(this SubStreamParameters parameters)
        {
            return parameters.AdditionalParams != null &&
                   parameters.AdditionalParams.IndexOf("-stats", StringComparison.InvariantCultureIgnoreCase) != -1;
        }
    }
}
