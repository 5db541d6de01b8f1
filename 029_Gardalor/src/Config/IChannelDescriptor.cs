using System;

namespace Gardalor.Config
{
    /// <summary>
    /// A channel as the analytics settings are built from it (InteractiveSearchChannelSettings of 004
    /// reads a SecChannel's indexer settings through it).
    /// </summary>
    public interface IChannelDescriptor
    {
        Guid Id { get; }
    }

    public partial class SecChannel : IChannelDescriptor
    {
        /// <summary>The interactive search of the channel runs with settings taken from the indexer fields above.</summary>
        public bool IsLegacyInteractiveSearchEnabled { get; set; }
    }
}
