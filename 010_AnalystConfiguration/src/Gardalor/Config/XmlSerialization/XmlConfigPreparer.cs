extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using rp055::Gardalor.ClientServer.RawProcessors;

namespace Gardalor.Config.XmlSerialization
{
    [Serializable]

    public class XmlConfigPreparer
    {
        /// <summary>
        /// The config as a user sees it: the servers, the channels the user may watch live or in the archive (the
        /// config's super user, no user, sees all) with their rights, and the security-object tree holding them.
        /// </summary>
        public static XmlConfig CreateXmlConfig(CommonConfig commonConfig, User user, dynamic licenseProvider)
        {
            Func<Guid, bool> realtime = id => user == null || commonConfig.IsGrantedRtForUser(user, id);
            Func<Guid, bool> archive = id => user == null || commonConfig.IsGrantedArchiveForUser(user, id);
            var visible = new HashSet<Guid>(commonConfig.ChannelsConfig.SecChannels.Select(c => c.Id).Where(id => realtime(id) || archive(id)));
            return new XmlConfig
            {
                Id = commonConfig.Id,
                RevNum = commonConfig.RevNum,
                Timestamp = commonConfig.TimeStamp,
                ServerVersion = typeof(XmlConfigPreparer).Assembly.GetName().Version.ToString(),
                UserGroup = user?.Group,
                Servers = commonConfig.Servers.Select(s => new XmlServerInfo { Id = s.Id, Name = s.Name, Url = "http://" + (s.Ip ?? "127.0.0.1") + ":" + s.Port }).ToList(),
                Channels = commonConfig.ChannelsConfig.SecChannels.Where(c => visible.Contains(c.Id)).Select(c => new XmlChannelInfo
                {
                    Id = c.Id,
                    Name = c.Name,
                    AttachedToServer = commonConfig.TryGetBindings(c.Id)?.ServerId ?? Guid.Empty,
                    IsDisabled = c.IsDisabled,
                    IsArchivingEnabled = c.ArchiveEnabled,
                    AllowedRealtime = realtime(c.Id),
                    AllowedArchive = archive(c.Id),
                    Streams = new List<XmlStreamInfo>()
                }).ToList(),
                RootSecObject = ToXml(commonConfig.ChannelsConfig.RootSecObject, visible)
            };
        }

        private static XmlSecObjectInfo ToXml(SecObject secObject, HashSet<Guid> visible)
        {
            return new XmlSecObjectInfo
            {
                Id = secObject.Id,
                Name = secObject.Name,
                ChildSecObjects = secObject.childObjects.Select(o => ToXml(o, visible)).ToList(),
                ChildChannels = secObject.channels.Select(c => c.Id).Where(visible.Contains).ToList()
            };
        }
    }
}
