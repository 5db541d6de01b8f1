/*
 * Hands out a Guid and replaces it when its lifetime has elapsed, when the use count reaches
 * maxUses, or when the caller forces a renewal. Increment counts uses and GetOrRenew checks all
 * three conditions. Peek returns the current value without checking. The lifetime clock starts at
 * the first GetOrRenew call, not at construction.
 */
using System;

namespace ArchiveStorage {
    class GuidRotator {
        private readonly long lifetimeMs;
        private readonly int maxUses;

        private int useCount;
        private Guid currentGuid;
        private int lastRenewTick = -1;

        public GuidRotator(int lifetimeHours, int maxUses) {
            // Converts hours to milliseconds in long arithmetic; 2 hours gives 7,200,000.
            lifetimeMs = lifetimeHours * 1000L * 60L * 60L;
            this.maxUses = maxUses;
            currentGuid = Guid.NewGuid();
        }

        public void Increment() {
            useCount++;
        }

        public Guid GetOrRenew(bool forceRenew) {
            // A value of -1 marks "never renewed", so the first call starts the timer without
            // renewing unless another condition holds.
            if (lastRenewTick == -1) {
                lastRenewTick = Environment.TickCount;
            }

            if (ArchiveCommon.TimeHelper.HasElapsed(lastRenewTick, lifetimeMs) || useCount >= maxUses || forceRenew) {
                currentGuid = Guid.NewGuid();
                lastRenewTick = Environment.TickCount;
                // Resetting the counter here means uses are counted per Guid.
                useCount = 0;
            }

            return currentGuid;
        }

        public Guid Peek() {
            return currentGuid;
        }
    }
}
