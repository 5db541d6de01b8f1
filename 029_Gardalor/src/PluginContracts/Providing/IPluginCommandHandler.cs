namespace MelteRo.Providing
{
    /// <summary>
    /// A real-time frame analyst that answers the plug-in commands a client sends to it on a channel
    /// (the request layer's plug-in command, handed to the analyst's session by the server).
    /// </summary>
    public interface IPluginCommandHandler
    {
        /// <summary>The analyst's answer to the command; null when it has none.</summary>
        object HandleCommand(object command);
    }
}
