using System;
using Gardalor.ClientServer.Rtsp.Responses;
using RequestProcessors;

namespace Gardalor
{
    /// <summary>What the RTSP session does after a request, besides sending the response.</summary>
    internal enum RtspAction
    {
        None,
        StartFramesSending,
        StopFramesSending,
        TerminateSession
    }

    /// <summary>
    /// The outcome of one RTSP request: the response to send, whether the client was authorised, what to
    /// do next, the records to stream (PLAY), and the channel and time the stream starts from.
    /// </summary>
    internal class RtspResult
    {
        public RtspResult(ResponseBase response, HandlingResult handlingResult, RtspAction haveToDo, IRecordSource bytes,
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
        public RtspAction haveToDo { get; }
        public IRecordSource Bytes { get; }
        public Guid? ChannelId { get; }
        public DateTime? ReadyToReadTimestamp { get; }
    }
}
