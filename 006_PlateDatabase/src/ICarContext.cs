/*
 * Gives command handlers the car store, a readiness flag, the barrier event queue and a
 * cancellation check.
 */
using AutoVPRSPlugin;

namespace PlateDatabase
{
    internal interface ICarContext
    {
        ICarStore Store { get; }
        bool IsReady { get; }
        CommonTools.DataQueue.DataQueue<CmdBarrierEvent> BarrierQueue { get; }
        bool IsCancelled();
    }
}
