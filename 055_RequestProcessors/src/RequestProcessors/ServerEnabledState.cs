using System;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The server's config synchronisation state as its info reports it (UnavailableConfigSynchronization):
    /// this server keeps its config itself (no synchronisation service runs beside it), so synchronisation is
    /// never unavailable; and the last config application with its frame-time measurements (none taken here).
    /// </summary>
    public class ServerEnabledState : IEnabledState
    {
        private readonly ApplyingDateTime lastApplying = new ApplyingDateTime();

        public bool IsReady() => false;

        public ApplyingDateTime GetLastApplyingConfigDateTime() => lastApplying;
    }
}
