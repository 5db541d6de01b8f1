using System;
using System.Collections.Generic;
using Gardalor.Network;

namespace Gardalor.ClientServer.RawProcessors
{
    /// <summary>
    /// The "channelid" query parameter of a channel request.
    /// </summary>
    public static class ChannelIdParameter
    {
        public const string Name = "channelid";

        /// <summary>The channel id; ParameterParseException when it is missing or not a GUID.</summary>
        public static Guid Parse(Dictionary<string, string> parameters)
        {
            string value;
            if (parameters == null || !parameters.TryGetValue(Name, out value) || string.IsNullOrEmpty(value))
                throw new ParameterParseException("Parameter 'channelid' is not presented");
            Guid id;
            if (!Guid.TryParse(value, out id))
                throw new ParameterParseException("Parameter 'channelid' is not a valid identifier");
            return id;
        }
    }
}
