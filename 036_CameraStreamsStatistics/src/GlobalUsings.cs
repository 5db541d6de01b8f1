// The request layer, DTOs and channel types this program shares with the server live in
// 055_RequestProcessors under these namespaces.
global using ServerCore;
global using RequestProcessors;
global using Gardalor.ClientServer.Dto;
// A frame's undecoded data (RawFrameWrapper.UndecodedRefData) is the 029 pixel buffer; the gateway
// calls it an event stream chunk.
global using EventStreamChunk = Gardalor.Common.IPixelBuffer;
// The processor serving a request is what the gateway's request log names as its host.
global using RequestHost = ServerCore.RequestProcessorBase;
// The bounded queue the streaming processors fill (072).
global using CommonTools.DataQueue;
// The archive events processor's query is the 029 special-events search request.
global using ArchiveEventQuery = Gardalor.Common.FindSpecialEventsRequest;
