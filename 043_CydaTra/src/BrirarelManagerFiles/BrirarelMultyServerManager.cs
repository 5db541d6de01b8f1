/*
 * Replaces the single stream of the base manager with one FrameReceiver per server. Each update
 * groups the active channels by the server they are attached to and serializes one query per
 * server. It then reconciles FrameReceivers with that grouping. Receivers for servers with no
 * active channels are stopped and removed, each new server gets a receiver whose Started event
 * sends its query, and existing receivers get their query at once. All of this runs under the
 * FrameChannels lock, which therefore also guards FrameReceivers.
 */
using System.Linq;
using CydaTra.ConfigObjects;

namespace CydaTra.BrirarelManagerFiles
{
    public class BrirarelMultyServerManager : BrirarelManager
    {
        public override void UpdateCameras()
        {
            UpdateCamerasOnMultyServers();
        }

        private void UpdateCamerasOnMultyServers()
        {
            // The lock is reentrant, so taking it again inside CreateQueryParamsForMultipleServers
            // is allowed. Holding it here makes collecting channels and changing receivers one
            // step.
            lock (FrameChannels)
            {
                var serverToParamsDict = CreateQueryParamsForMultipleServers();
                UpdateFrameReceivers(serverToParamsDict);
            }
        }

        private System.Collections.Generic.Dictionary<System.Guid, string> CreateQueryParamsForMultipleServers()
        {
            var serverToChannelsDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<DataQueryChannelParams>>();
            
            lock (FrameChannels)
            {

                foreach (var frameChannel in FrameChannels.Values)
                {
                    // Unlike the base manager, this leaves out inactive channels. A server whose
                    // channels are all inactive drops out of the result, and its receiver is then
                    // stopped.
                    if (!frameChannel.IsActive()) continue;
                    
                    var serverId = frameChannel.Description.AttachedToServer;
                    if (!serverToChannelsDict.ContainsKey(serverId))
                    {
                        serverToChannelsDict.Add(serverId, new System.Collections.Generic.List<DataQueryChannelParams>());
                    }
                    serverToChannelsDict[serverId].AddRange(frameChannel.GetQueriedChannels());
                }
            }

            var serverToParamsDict = new System.Collections.Generic.Dictionary<System.Guid, string>();
            foreach (var serverId in serverToChannelsDict.Keys)
            {
                var dataQueryParams = new DataQueryParams
                {
                    QueryCameras = serverToChannelsDict[serverId]
                };
                var xmlS = new System.Xml.Serialization.XmlSerializer(typeof(DataQueryParams));
                System.IO.StringWriter stringWriter;
                using (stringWriter = new System.IO.StringWriter())
                {
                    xmlS.Serialize(stringWriter, dataQueryParams);
                    serverToParamsDict.Add(serverId,
                                           stringWriter + string.Empty);
                }
            }

            return serverToParamsDict;
        }

        private void UpdateFrameReceivers(System.Collections.Generic.Dictionary<System.Guid, string> serverToParamsDict)
        {
            var newKeys = serverToParamsDict.Keys;
            // Example: with active channels on S1 and S2 and receivers for S1 and S3, S3 is
            // stopped and removed, S1 gets an UpdateRequest and S2 gets a new receiver.
            var missingServerIds = FrameReceivers.Keys.Where(guid => !newKeys.Contains(guid)).ToList();

            foreach (var missingServerId in missingServerIds)
            {
                FrameReceivers[missingServerId].Stop();
                FrameReceivers.Remove(missingServerId);
            }

            foreach (var serverId in newKeys)
            {
                if (!FrameReceivers.ContainsKey(serverId))
                {
                    var frameReceiver = new FrameReceiver();
                    frameReceiver.FrameReady += frameReceiver_FrameReady;
                    // The handler captures the dictionary from this call, so if the receiver
                    // raises Started again, it resends the query built when the receiver was
                    // created. It finds that query through the receiver's ServerId.
                    frameReceiver.Started += (obj, args) =>
                        {
                            var upd = new UpdateRequest();
                            var fr = obj as FrameReceiver;
                            if (fr == null) return;
                            var url = GetServerUrlByServerId(fr.ServerId);
                            var prms = serverToParamsDict[fr.ServerId];
                            upd.Start(url, Username, Password, fr.SessionId, prms, UserType);
                        };
                    frameReceiver.InfoReady += frameReceiver_InfoReady;
                    // ServerId must be set before Start so the Started handler can find the
                    // server's URL and query.
                    frameReceiver.ServerId = serverId;
                    frameReceiver.Source =
                        new System.Uri(string.Format("{0}/data?login={1}&password={2}&usertype={3}", 
                        GetServerUrlByServerId(serverId), System.Uri.EscapeDataString(Username ?? string.Empty), System.Uri.EscapeDataString(Password ?? string.Empty), UserType));

                    FrameReceivers.Add(serverId, frameReceiver);
                    frameReceiver.Start();
                }
                else
                {
                    // An existing receiver already has a SessionId, so the new query is sent
                    // immediately.
                    var updateReq = new UpdateRequest();
                    var fr = FrameReceivers[serverId];
                    updateReq.Start(GetServerUrlByServerId(serverId), Username, Password, fr.SessionId, serverToParamsDict[serverId], UserType);
                }
            }
        }
    }
}
