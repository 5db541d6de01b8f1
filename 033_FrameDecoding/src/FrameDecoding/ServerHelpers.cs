using System;
using System.Threading;

namespace FrameDecoding
{
    internal static class ExceptionHelper
    {
        /// <summary>Whether the exception or one of its inner exceptions is of the type.</summary>
        public static bool MatchType(Exception exception, Type type)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (type.IsInstanceOfType(current))
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal static class RandomHelper
    {
        private static readonly ThreadLocal<Random> random = new ThreadLocal<Random>(() => new Random(Guid.NewGuid().GetHashCode()));

        /// <summary>A number from minimum up to (not including) maximum.</summary>
        public static int GetRandomNumber(int minimum, int maximum)
        {
            return random.Value.Next(minimum, maximum);
        }
    }

    internal static class ClientActivityChecker
    {
        /// <summary>Milliseconds since the given UTC time.</summary>
        public static double ElapsedSince(DateTime utc)
        {
            return (DateTime.UtcNow - utc).TotalMilliseconds;
        }

        /// <summary>Whether more than timeoutMs passed since the tick (Environment.TickCount) of the last activity.</summary>
        public static bool IsExpired(int lastActivityTick, double timeoutMs)
        {
            return unchecked(Environment.TickCount - lastActivityTick) > timeoutMs;
        }

        /// <summary>Whether more than intervalMs passed since tick; if so, tick moves to now.</summary>
        public static bool IsTimeElapsed(ref int tick, double intervalMs)
        {
            int now = Environment.TickCount;
            if (unchecked(now - tick) <= intervalMs)
            {
                return false;
            }
            tick = now;
            return true;
        }
    }
}
