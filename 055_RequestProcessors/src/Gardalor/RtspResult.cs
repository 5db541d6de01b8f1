using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Action = Gardalor.ClientServer.Rtsp.Responses.Action;
using System;
using Gardalor.ClientServer.Rtsp.Responses;
using RequestProcessors;

namespace Gardalor
{
    /// <summary>
    /// The outcome of one RTSP request: the response to send, whether the client was authorised, what to
    /// do next, the records to stream (PLAY), and the channel and time the stream starts from.
    /// </summary>
    internal class RtspResult
    {
        public RtspResult(ResponseBase response, HandlingResult handlingResult, Action haveToDo, IRecordSource bytes,
            Guid? channelId, DateTime? readyToReadTimestamp)
        {
            Response = response;
            this.handlingResult = handlingResult;
            this.haveToDo = haveToDo;
            Bytes = bytes;
            ChannelId = channelId;
            ReadyToReadTimestamp = readyToReadTimestamp;
        }

        public ResponseBase Response { get; }
        public HandlingResult handlingResult { get; }
        public Action haveToDo { get; }
        public IRecordSource Bytes { get; }
        public Guid? ChannelId { get; }
        public DateTime? ReadyToReadTimestamp { get; }
    }
}
