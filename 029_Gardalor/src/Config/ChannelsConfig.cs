using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>
    /// The channel tree of a system: folders (SecObject) under one root, channels in the folders.
    /// SecChannels and SecObjects are the flat lists of everything in the tree.
    /// </summary>
    [Serializable]
    public class ChannelsConfig
    {
        public ChannelsConfig()
        {
            RootSecObject = new SecObject { Id = Guid.NewGuid(), Name = "Root" };
        }

        public SecObject RootSecObject { get; set; }

        [XmlIgnore]
        public List<SecChannel> SecChannels => RootSecObject.AllChannels().ToList();

        [XmlIgnore]
        public List<SecObject> SecObjects => RootSecObject.AllObjects().ToList();

        public int SecChannelsCount => SecChannels.Count;

        public SecChannel GetChannel(Guid id) => RootSecObject.AllChannels().FirstOrDefault(c => c.Id == id);

        public bool HasSecChannel(Guid id) => GetChannel(id) != null;

        public SecObject GetSecObject(Guid id) => RootSecObject.AllObjects().FirstOrDefault(o => o.Id == id);

        public bool HasSecObject(Guid id) => GetSecObject(id) != null;

        /// <summary>The folder holding the channel or folder with the id, or null.</summary>
        public SecObject GetParentSecObject(Guid id)
        {
            return RootSecObject.AllObjects().FirstOrDefault(o => o.channels.Any(c => c.Id == id) || o.childObjects.Any(c => c.Id == id));
        }

        public void AddSecObject(SecObject parent, SecObject child) => (parent ?? RootSecObject).childObjects.Add(child);

        public void AddChannel(SecObject parent, SecChannel channel) => (parent ?? RootSecObject).channels.Add(channel);

        public void RemoveSecChannel(Guid id)
        {
            foreach (var o in RootSecObject.AllObjects())
                o.channels.RemoveAll(c => c.Id == id);
        }

        public void RemoveSecChannels(IEnumerable<Guid> ids)
        {
            foreach (var id in ids.ToList())
                RemoveSecChannel(id);
        }

        /// <summary>Removes the folder with everything in it (not the root).</summary>
        public void RemoveSecObject(Guid id)
        {
            foreach (var o in RootSecObject.AllObjects())
                o.childObjects.RemoveAll(c => c.Id == id);
        }

        public void RemoveSecObjects(IEnumerable<Guid> ids)
        {
            foreach (var id in ids.ToList())
                RemoveSecObject(id);
        }

        /// <summary>Puts the other tree's folders and root channels under the given folder; a filter, when given, picks the root channels taken.</summary>
        public void AddChannelsConfig(SecObject parent, ChannelsConfig other, Func<SecChannel, bool> channelFilter)
        {
            var target = parent ?? RootSecObject;
            target.childObjects.AddRange(other.RootSecObject.childObjects);
            target.channels.AddRange(channelFilter == null ? other.RootSecObject.channels : other.RootSecObject.channels.Where(channelFilter));
        }
    }

    /// <summary>A folder of the channel tree.</summary>
    [Serializable]
    public class SecObject
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<SecObject> childObjects { get; set; } = new List<SecObject>();
        public List<SecChannel> channels { get; set; } = new List<SecChannel>();

        /// <summary>Channels in this folder and below.</summary>
        public int ChannelsCount => AllChannels().Count();

        public int TotalChildObjectsCount => AllObjects().Count() - 1;

        public IEnumerable<SecObject> AllObjects()
        {
            yield return this;
            foreach (var child in childObjects)
                foreach (var o in child.AllObjects())
                    yield return o;
        }

        public IEnumerable<SecChannel> AllChannels() => AllObjects().SelectMany(o => o.channels);

        /// <summary>The folder (this or below) that holds the channel, or null.</summary>
        public SecObject FindSecObjectContainingChannelId(Guid channelId) => AllObjects().FirstOrDefault(o => o.channels.Any(c => c.Id == channelId));
    }
}
