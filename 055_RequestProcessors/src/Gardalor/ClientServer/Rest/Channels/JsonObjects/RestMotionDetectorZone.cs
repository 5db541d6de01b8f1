/*
 * Describes one motion detector zone by its id and name, with an optional minimum object width and
 * height.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestMotionDetectorZone
    {
        public Guid Id;

        public string Name;

        public float? MinObjWidth;

        public float? MinObjHeight;
    }
}
