using G4EFVDJVMq4VsLsUOiIq;

namespace EventBridge
{
    /// <summary>
    /// The event processor's log: the BioStar plug-in's named log.
    /// </summary>
    internal static class f14NlP5abNcvNrxaO0KO
    {
        private static readonly G66krxJEfKt2cnMCrSS6 Log = new G66krxJEfKt2cnMCrSS6("Torvinix.Biostar2");

        public static G66krxJEfKt2cnMCrSS6 smb5ayypjQA() => Log;
    }
}
