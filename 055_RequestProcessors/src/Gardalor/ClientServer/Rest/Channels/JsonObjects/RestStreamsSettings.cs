/*
 * Groups per-stream settings for the main stream and up to three alternative streams;
 * RestConnectionSettings.StreamsSettings holds this object.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestStreamsSettings
    {
        public RestStreamSettings MainStreamSettings;

        public RestStreamSettings AlternativeStreamSettings;

        public RestStreamSettings SecondAlternativeStreamSettings;

        public RestStreamSettings ThirdAlternativeStreamSettings;
    }
}
