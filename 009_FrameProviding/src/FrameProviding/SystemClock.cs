/*
 * Singleton ITimeSource that returns the current UTC time. The private constructor makes Instance
 * the only object.
 */
using System;

namespace FrameProviding
{
    public class SystemClock : ITimeSource
    {
        private SystemClock()
        {
        }

        public DateTime GetTimestamp()
        {
            return DateTime.UtcNow;
        }

        public static readonly ITimeSource Instance = new SystemClock();
    }
}
