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
        System,
        /// <summary>The client program itself (its own events about its connections).</summary>
        SimpleManaged
    }
}
