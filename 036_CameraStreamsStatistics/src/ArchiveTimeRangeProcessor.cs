/*
 * Reads the required fromtime and totime request parameters into public fields on top of a channel
 * resolver. A parse failure is reported through a callback rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.Config;

namespace CameraStreamsStatistics
{
    internal class ArchiveTimeRangeProcessor : RequestProcessors.ChannelResolver2
    {
        public DateTime FromTime;
        public DateTime ToTime;

        public ArchiveTimeRangeProcessor(IChannelsConfigReader channelsConfigReader) : base(channelsConfigReader)
        {
        }

        /// <summary>
        /// On failure the exception message goes to errorAction and false is returned. Because
        /// fromtime is parsed first, a bad totime still leaves FromTime holding its parsed value.
        /// </summary>
        public bool TryParseParameters(Dictionary<string, string> requestParams, Action<string> errorAction)
        {
            try
            {
                ParseDateParameter(requestParams, "fromtime", out FromTime);
                ParseDateParameter(requestParams, "totime", out ToTime);
            }
            catch (ParameterParseException exception)
            {
                errorAction(exception.Message);
                return false;
            }

            return true;
        }
    }
}
