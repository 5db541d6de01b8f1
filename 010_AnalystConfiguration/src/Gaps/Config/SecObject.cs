using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class SecObject
    {
        // <gen>
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<SecObject> childObjects { get; set; } = new List<SecObject>();
        public List<SecChannel> channels { get; set; } = new List<SecChannel>();
        public int ChannelsCount { get; set; }
        public int TotalChildObjectsCount { get; set; }
        public object FindSecObjectContainingChannelId(object id) { throw new NotImplementedException(); }
        // </gen>
    }
}
