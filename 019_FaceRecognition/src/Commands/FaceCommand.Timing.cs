/*
 * Adds wall-clock timing to each face command: InitExecutionStopwatch records local-time ticks,
 * and the elapsed getter subtracts them from the current time.
 */
using System;
using System.Runtime.CompilerServices;

namespace FaceRecognition.Commands
{
    public partial class FaceCommand
    {
        private long _executionStopwatchTicks = default;

        public long QueueWaitingTime { get; set; } = default;

        public void InitExecutionStopwatch()
        {
            _executionStopwatchTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// If InitExecutionStopwatch was never called, start is tick 0, so the result spans
        /// everything since DateTime's year 1.
        /// </summary>
        public long GetExecutionStopwatchElapsedTicks()
        {
            DateTime now = DateTime.Now;
            DateTime start = new DateTime(this._executionStopwatchTicks);

            return (now - start).Ticks;
        }
    }
}
