using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// A limit on how many archive file operations run at once, and how long one waits for its
    /// turn.
    /// </summary>
    [Serializable]
    public class SemaphoreOptions
    {
        public bool Enable { get; set; }

        public int MaxReadCount { get; set; } = 4;

        public int TimeOutMs { get; set; } = 30000;
    }
}
