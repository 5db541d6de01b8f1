/*
 * Immutable parameters for a live stream subscription: the channel Guid exposed as Id for
 * IIdentified, whether sound is wanted, and which stream to take. LiveStreamSession reads these
 * values to attach and detach its queue.
 */
using System;
using Gardalor;

namespace RequestProcessors
{
    public class LiveStreamRequest : IIdentified
    {
        private Guid secChannelId;
        private bool needAudio;
        private StreamTypes streamType;

        public Guid Id
        {
            get => secChannelId;
            private set => secChannelId = value;
        }

        public bool NeedAudio
        {
            get => needAudio;
            private set => needAudio = value;
        }

        public StreamTypes StreamType
        {
            get => streamType;
            private set => streamType = value;
        }

        public LiveStreamRequest(Guid secChannelId, bool needAudio, StreamTypes streamType)
        {
            Id = secChannelId;
            NeedAudio = needAudio;
            StreamType = streamType;
        }

    }
}
