/*
 * Finds the channel id from a query-parameter dictionary. Keys take precedence in the order
 * "channelid", "channelnum", "channel", and only the first key present is used. Parse failures are
 * wrapped in ParameterParseException with the original as the inner exception. A query with none
 * of the three keys throws as well. The class also parses date parameters in two fixed formats.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Gardalor.Config;
using Gardalor.ClientServer.RawProcessors;

namespace RequestProcessors
{
    public class ChannelResolver2
    {
        private readonly IChannelsConfigReader _config;

        /// <summary>
        /// Public and mutable. It stays Guid.Empty until resolved, and an unmatched number or name
        /// keeps whatever value it already had.
        /// </summary>
        public Guid SelectedChannelId = Guid.Empty;

        public ChannelResolver2(IChannelsConfigReader config)
        {
            _config = config;
        }

        public void ResolveChannel(Dictionary<string, string> dictionary)
        {
            if (dictionary.ContainsKey("channelid"))
            {
                try
                {
                    // Any parse error, such as a malformed Guid, is turned into
                    // ParameterParseException.
                    SelectedChannelId = Guid.Parse(dictionary["channelid"]);
                }
                catch (Exception e)
                {
                    throw new ParameterParseException("Parsing \"channelid\" parameter is failed", e);
                }
            }
            else if (dictionary.ContainsKey("channelnum"))
            {
                try
                {
                    // The number is a zero-based index into SecChannels. With three channels, "0"
                    // picks the first, while "5" or "-1" makes ElementAtOrDefault return null, so
                    // the id is left unchanged without throwing.
                    var channelNum = int.Parse(dictionary["channelnum"]);
                    var secChannel = _config.SecChannels.ElementAtOrDefault(channelNum);
                    if (secChannel != null)
                        SelectedChannelId = secChannel.Id;
                }
                catch (Exception e)
                {
                    // The catch-all also wraps errors raised while reading SecChannels, not just
                    // the int.Parse failure.
                    throw new ParameterParseException("Parsing \"channelnum\" parameter is failed", e);
                }
            }
            else if (dictionary.ContainsKey("channel"))
            {
                string channelName = dictionary["channel"];
                foreach (var channel in _config.SecChannels)
                {
                    // The comparison is ordinal, so it is case-sensitive, and with duplicate names
                    // the first channel in config order wins.
                    if (string.CompareOrdinal(channel.Name, channelName) == 0)
                    {
                        SelectedChannelId = channel.Id;
                        break;
                    }
                }
            }
            else
            {
                throw new ParameterParseException("Channel order number or id should be determined in URL query");
            }
        }

        /// <summary>
        /// The parameter must be present and match "dd.MM.yyyy H:mm:ss.fff" or "dd.MM.yyyy
        /// H:mm:ss". A value with a three-digit millisecond part matches the first pattern; one
        /// that ends at seconds falls through to the second.
        /// </summary>
        protected void ParseDateParameter(Dictionary<string, string> dictionary, string parameterName, out DateTime startTime)
        {
            startTime = DateTime.MinValue;
            if (!dictionary.ContainsKey(parameterName))
            {
                throw new ParameterParseException($"Parameter \"{parameterName}\" should be determined in URL query");
            }

            // The two styles together read the text as UTC and return it with DateTimeKind.Utc, so
            // no local-time shift is applied.
            if (!DateTime.TryParseExact(dictionary[parameterName], "dd.MM.yyyy H:mm:ss.fff", CultureInfo.InvariantCulture,
                                        DateTimeStyles.AdjustToUniversal |
                                        DateTimeStyles.AssumeUniversal,
                                        out startTime))
            {
                if (!DateTime.TryParseExact(dictionary[parameterName], "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture,
                                            DateTimeStyles.AdjustToUniversal |
                                            DateTimeStyles.AssumeUniversal,
                                            out startTime))
                {
                    throw new ParameterParseException($"Parsing \"{parameterName}\" parameter has failed");
                }
            }
        }
    }
}
