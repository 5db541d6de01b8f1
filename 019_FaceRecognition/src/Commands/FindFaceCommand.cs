/*
 * Search request for face events matching a binary index, with an event count, a UTC time window,
 * a sort direction, channel ids and a threshold. All fields are readonly, but the index array and
 * channel list are held by reference.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public sealed class FindFaceCommand : FaceCommand
    {
        public readonly byte[] Index;
        public readonly int EventCount;
        public readonly DateTime FromTimeUtc;
        public readonly DateTime ToTimeUtc;
        public readonly bool SortByDesc;

        public readonly List<Guid> Channels;
        public readonly int Threshold;

        public FindFaceCommand(byte[] index, int eventCount,
            DateTime fromTimeUtc, DateTime toTimeUtc,
            bool sortByDesc,
            List<Guid> channels,
            int threshold)
        {
            Index = index;
            EventCount = eventCount;
            FromTimeUtc = fromTimeUtc;
            ToTimeUtc = toTimeUtc;
            SortByDesc = sortByDesc;
            Channels = channels;
            Threshold = threshold;
        }
    }
}
