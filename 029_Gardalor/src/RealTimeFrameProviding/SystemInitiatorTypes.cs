namespace Gardalor
{
    /// <summary>Who raised a system event.</summary>
    public enum SystemInitiatorTypes
    {
        None,
        Server,
        PseudoDevice,
        ArchiveModule,
        SystemInTheProgram,
        External,
        RemoteStorageServer,
        Default,
        System
    }
}
