/*
 * Holds the shared-memory reader id and timeout values; CommandListener uses ReaderId and
 * CommandTimeout to name and time its command channel.
 */
using System;

namespace FrameDecoding
{
    public static class ChannelDefaults
    {
        public static Guid ReaderId = Guid.Parse("26076775-F1AB-4E32-85E9-72E7849F01E2");

        public static TimeSpan CommandTimeout = TimeSpan.FromSeconds(5.0);

        public static TimeSpan ShortTimeout = TimeSpan.FromSeconds(10.0);

        public static TimeSpan LongTimeout = TimeSpan.FromSeconds(30.0);

        public static TimeSpan MediumTimeout = TimeSpan.FromSeconds(20.0);
    }
}
