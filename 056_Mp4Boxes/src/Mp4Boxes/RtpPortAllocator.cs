/*
 * Hands out port numbers in steps of two across threads, starting at 16386 because Interlocked.Add
 * returns the new value, and resets the counter to 16384 once 32768 has been returned.
 */
namespace Mp4Boxes
{
    using System.Threading;
    
    internal static class RtpPortAllocator
    {
        private static int nextPort = 16384;

        public static int NextPort()
        {
            var v = Interlocked.Add(ref nextPort, 2);
            if (v == 32768)
            {
                Interlocked.Exchange(ref nextPort, 16384);
            }

            return v;
        }
    }
}
