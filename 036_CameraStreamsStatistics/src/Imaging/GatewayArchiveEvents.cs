using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace Imaging
{
    /// <summary>The archive of events the gateway's clients search.</summary>
    public interface IEventArchive
    {
        IArchiveEventFinder GetEventFinder();
    }

    public interface IArchiveEventFinder
    {
        FindSpecialEventsResult Search(ArchiveEventQuery query);
    }

    /// <summary>
    /// The events recorded by the servers of the gateway's channels: a search goes to the server of the
    /// query's first channel (as the config names it, else the gateway's own server on loopback) as the
    /// server's typed SpecialEventsRequest, signed in as the config's super user (the gateway's own sign-in,
    /// as its info channel); the events of every result answered are gathered. An error answered is thrown.
    /// </summary>
    public class ServerEventArchive : IEventArchive, IArchiveEventFinder
    {
        private readonly ICommonConfigReader _configReader;

        public ServerEventArchive(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public IArchiveEventFinder GetEventFinder() => this;

        public FindSpecialEventsResult Search(ArchiveEventQuery query)
        {
            var channelId = query.SelectedChannels.Items.FirstOrDefault();
            var server = new ChannelsConfigReader(_configReader).ExtractProxyConnectionParameters(channelId);
            if (server == null)
                return new FindSpecialEventsResult();
            var config = _configReader.GetCommonConfig();
            var request = new ServerCore.SpecialEventsRequest
            {
                ChannelId = channelId,
                AuthInfo = new AuthInfo { UserName = config.SuperUser, Password = config.SuperPass, UserType = UserType.SuperUser },
                Options = new FindSpecialEventsOptions(query.SelectedChannels, query.SelectedEventTypeId, query.SelectedCategories,
                    query.StartTime, query.FinishTime, query.IsSearchFromBegin, query.Offset, query.Limit, query.Comment,
                    ArchiveTypes.Main, query.QueryOptions, query.NeedOptionalFields, query.SelectedEventTypeIds)
            };
            var events = new List<IArchiveEvent>();
            DateTime? minArchiveTime = null;
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(server.Host, server.Port).Wait(5000))
                    throw new TimeoutException("Connecting to the server " + server.Host + ":" + server.Port + " timed out");
                var stream = client.GetStream();
                stream.ReadTimeout = 30000;
                Gardalor.Network.RequestFraming.WriteObject(stream, request);
                object answer;
                while (Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
                {
                    if (answer is Exception error)
                        throw error;
                    if (answer is FindSpecialEventsResult found)
                    {
                        events.AddRange(found.Events);
                        minArchiveTime = minArchiveTime ?? found.MinArchiveTime;
                    }
                }
            }
            return new FindSpecialEventsResult(minArchiveTime, events.ToArray());
        }
    }
}
