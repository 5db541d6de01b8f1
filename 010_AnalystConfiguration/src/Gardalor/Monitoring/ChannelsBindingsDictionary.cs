using System;
using System.Collections;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.Monitoring
{
    /// <summary>The channel bindings of a config, as the monitoring report walks them.</summary>
    public class ChannelsBindingsDictionary : IEnumerable<KeyValuePair<Guid, ChannelBindings>>
    {
        private readonly IDictionary<Guid, ChannelBindings> _bindings;

        public ChannelsBindingsDictionary(IDictionary<Guid, ChannelBindings> bindings)
        {
            _bindings = bindings ?? new Dictionary<Guid, ChannelBindings>();
        }

        public ChannelBindings this[Guid channelId] => _bindings[channelId];

        public int Count => _bindings.Count;

        public static implicit operator ChannelsBindingsDictionary(Dictionary<Guid, ChannelBindings> bindings) => new ChannelsBindingsDictionary(bindings);

        public IEnumerator<KeyValuePair<Guid, ChannelBindings>> GetEnumerator() => _bindings.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
