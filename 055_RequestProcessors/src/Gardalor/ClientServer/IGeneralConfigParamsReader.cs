using System;

namespace Gardalor.ClientServer
{
    /// <summary>The general values of the server's config: whether there is one, its id, revision, time and server name.</summary>
    public interface IGeneralConfigParamsReader
    {
        bool ConfigExists { get; }
        Guid Id { get; }
        Guid RevId { get; }
        DateTime TimeStamp { get; }
        string Name { get; }
    }
}
