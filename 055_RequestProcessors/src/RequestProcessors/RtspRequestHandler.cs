/*
 * Processes the RTSP requests of one client, one request text at a time. Each request is
 * dispatched by method, and the result is an RtspResult that holds the reply, a handling result
 * and an action for the caller. Several values carry over between calls: the last CSeq, the RTP
 * session id set by the first SETUP, the tracks configured by SETUP, the archive query created by
 * PLAY, and a counter of GET_PARAMETER requests made while nothing is streaming. PLAY only
 * succeeds after a SETUP, because it must present the session id that SETUP returned.
 * Authorization, bad-request and session exceptions are turned into Unauthorized, BadRequest and
 * InternalError replies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;

using Gardalor;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Gardalor.ClientServer.Rtsp.Requests;
using Gardalor.ClientServer.Rtsp.Responses;
using CSeqParser = Logging.CSeqParser;
using RtspAction = Gardalor.ClientServer.Rtsp.Responses.Action;

namespace RequestProcessors
{
    internal class RtspRequestHandler
    {
        private readonly Logging.BufferAllocator allocator;
        private readonly IArchiveEpisodeStore episodeStore;
        private readonly IVideoArchive videoArchive;
        private readonly bool dataChunked;
        private readonly RtspAuthorizer authorizer;
        private readonly IStreamRegistry streamRegistry;
        /// <summary>
        /// Stays null until the first request's CSeq is parsed. Error replies echo this value, or 0
        /// while it is still null.
        /// </summary>
        private int? lastCSeq;
        /// <summary>
        /// This id is fixed for the life of the handler and is passed to the episode store on both
        /// DESCRIBE and PLAY.
        /// </summary>
        private readonly Guid sessionId = Guid.NewGuid();
        /// <summary>
        /// Set once by the first successful SETUP and then reused. PLAY must present this same
        /// value.
        /// </summary>
        private int? lastRtpSessionId;
        /// <summary>
        /// Stays null until the first PLAY, which replaces it with the episode that the store
        /// returns.
        /// </summary>
        private IArchiveQuery streamingThread;
        /// <summary>
        /// Holds at most one entry per track name, because a repeated SETUP replaces the earlier
        /// entry.
        /// </summary>
        private readonly List<TrackChannels> configuredMediaTracks = new List<TrackChannels>();
        /// <summary>
        /// Counts GET_PARAMETER requests made while nothing is streaming. Each PLAY resets it to 0.
        /// </summary>
        private int consecutiveRealTimeSessions;

        public RtspRequestHandler(Logging.BufferAllocator allocator, IArchiveEpisodeStore episodeStore,
                                  IVideoArchive videoArchive, RtspAuthorizer authorizer,
                                  IStreamRegistry streamRegistry, bool dataChunked)
        {
            this.allocator = allocator;
            this.episodeStore = episodeStore;
            this.authorizer = authorizer;
            this.streamRegistry = streamRegistry;
            this.videoArchive = videoArchive;
            this.dataChunked = dataChunked;
        }

        public RtspResult HandleRequest(String alCommandStr, DateTime? alCommandReceivedTime, Guid? alDataReceiverId)
        {
            // These two parses run outside the try block, so any exception they throw reaches the
            // caller unconverted.
            AuthInfo authInfo = AuthorizationHeaderParser.ParseAuthorization(alCommandStr);
            var commandType = CommandParser.GetCommandType(alCommandStr);

            try
            {
                int cSeq = CheckCSeq(alCommandStr);

                // The CSeq is stored before dispatch, so an error reply carries this request's
                // CSeq. If CheckCSeq itself throws, the previous value, or 0, is used instead.
                lastCSeq = cSeq;

                switch (commandType)
                {
                    case CommandTypes.GetParameter:
                        return HandleRtspGetParameterCommand(alCommandStr, authInfo);
                    case CommandTypes.Options:
                        return HandleRtspOptionsCommand(alCommandStr);
                    case CommandTypes.Describe:
                        return HandleRtspDescribeCommand(alCommandStr, authInfo);
                    case CommandTypes.Setup:
                        return HandleRtspSetupCommand(alCommandStr, authInfo);
                    case CommandTypes.Play:
                        return HandleRtspPlayCommand(alCommandStr, authInfo, alCommandReceivedTime, alDataReceiverId);
                    case CommandTypes.Pause:
                        return HandleRtspPauseCommand(alCommandStr, authInfo);
                    case CommandTypes.Teardown:
                        return HandleRtspTeardownCommand(alCommandStr, authInfo);
                    default:
                        return HandleRtspUnknownCommand(alCommandStr);
                }
            }
            catch (RtspAuthorizationException)
            {
                // Only an authorization failure returns ClientUnauthorized. The other two failures
                // return Ok, so the client can keep sending requests.
                return new RtspResult(new UnauthorizedResponse(lastCSeq ?? 0), HandlingResult.ClientUnauthorized, RtspAction.None, null, null, null);
            }
            catch (RtspBadRequestException ex)
            {
                MediaLog.LogError(ex, string.Empty);
                return new RtspResult(new BadRequestResponse(lastCSeq ?? 0), HandlingResult.Ok, RtspAction.None, null, null, null);
            }
            catch (RtspSessionException ex)
            {
                MediaLog.LogError(ex, string.Empty);
                return new RtspResult(new InternalErrorResponse(lastCSeq ?? 0), HandlingResult.Ok, RtspAction.None, null, null, null);
            }
        }

        private int CheckCSeq(string alCommandStr)
        {
            int cSeq = CSeqParser.Parse(alCommandStr);

            int? expectedCSeq = lastCSeq == null ? null : (int?) (lastCSeq + 1);
            // A gap in the sequence is only logged, and the request is still handled. For example,
            // if the last CSeq was 3 and 5 arrives, "expected - 4, received - 5" is logged and 5
            // is returned. The very first request is never checked.
            if (lastCSeq != null && cSeq != expectedCSeq)
            {
                MediaLog.LogDebugTrace(string.Format("Unexpected CSeq: expected - {0}, received - {1}",
                                                     expectedCSeq, cSeq));
            }
            return cSeq;
        }

        private RtspResult HandleRtspUnknownCommand(string alCommandStr)
        {
            MediaLog.LogDebugTrace("Received unsupported command:\r\n" + alCommandStr);

            // Builds the reply from the command name that the unsupported-response factory reads
            // out of the request text.
            return new RtspResult(UnsupportedResponseFactory.GetUnsupportedCommandName(alCommandStr).CreateUnsupportedTransportResponse(), HandlingResult.Ok, RtspAction.None, null, null, null);
        }

        private RtspResult HandleRtspOptionsCommand(String alCommandStr)
        {
            var rtspOptionsCommand = OptionsRequest.CreateRtspOptionsCommand(alCommandStr);
            RequestParameters sOptions = RequestParameters.Parse(rtspOptionsCommand.StreamUri, null);
            // No authorization is done for OPTIONS. Accept receives a flag for whether the URI
            // addresses the archive.
            return new RtspResult(rtspOptionsCommand.Accept(sOptions.GetIsArchive()), HandlingResult.Ok, RtspAction.None, null, null, null);
        }

        private RtspResult HandleRtspDescribeCommand(String alCommandStr, AuthInfo authInfo)
        {
            DescribeRequest rtspDescribeCmd = DescribeRequest.CreateRtspDescribeCommand(alCommandStr);

            RequestParameters sOptions = RequestParameters.Parse(rtspDescribeCmd.StreamUri, authInfo);

            // The channel is validated before authorization, so a bad channel fails as a bad
            // request even for a client that is not authorized.
            ValidateChannelId(sOptions);

            authorizer.Authorize(sOptions, authInfo);

            // The episode source is disposed when the using block ends, which is after the SDP
            // reply has been built from its session.
            using (RtspSource media = episodeStore.FindEpisode(allocator, sOptions, sessionId))
            {
                INamed rangeHeader;
                // Archive URIs get a clock range built from the channel and the video archive.
                // Live URIs get an NPT range.
                if (sOptions.GetIsArchive())
                {
                    rangeHeader = new ClockRangeHeader(sOptions.ChannelId, videoArchive);
                }
                else
                {
                    rangeHeader = new NptRangeHeader();
                }
                return new RtspResult(rtspDescribeCmd.Accept(rtspDescribeCmd.StreamUri, media.Session, rangeHeader, dataChunked), HandlingResult.Ok, RtspAction.None, null, null, null);
            }
        }

        private RtspResult HandleRtspSetupCommand(String alCommandStr, AuthInfo authInfo)
        {
            var cmd = SetupRequest.ParseRtspSetupCommand(alCommandStr);

            RequestParameters sOptions = RequestParameters.Parse(cmd.StreamUri, authInfo);
            ValidateChannelId(sOptions);

            authorizer.Authorize(sOptions, authInfo);

            // The track is looked up in the real-time session description of the channel, whether
            // or not the URI addresses the archive.
            var tracks = SessionDescription.CreateRealtime(sOptions, streamRegistry).Channels();

            var mediaTrack = tracks.FirstOrDefault(track => track.TrackName == cmd.TrackId);

            if (mediaTrack == null)
                throw new RtspBadRequestException("Can't parse Setup command: Track not found.");
            
            // Every SETUP on this handler returns the same RTP session id.
            if (lastRtpSessionId == null)
            {
                lastRtpSessionId = ServerCore.SecureRandom.GetInt32(int.MaxValue);
            }

            var configuredMediaTrack = new TrackChannels(mediaTrack, cmd.RtpPort, cmd.RtcpPort);

            // A repeated SETUP for the same track name replaces the earlier ports instead of
            // adding a second entry.
            var oldTrack = configuredMediaTracks.Find(track => track.Track.TrackName == cmd.TrackId);
            if (oldTrack != null) configuredMediaTracks.Remove(oldTrack);
            configuredMediaTracks.Add(configuredMediaTrack);

            return new RtspResult(cmd.Accept(lastRtpSessionId.Value, cmd.RtpPort, cmd.RtcpPort), HandlingResult.Ok, RtspAction.None, null, null, null);
        }

        private RtspResult HandleRtspGetParameterCommand(String alCommandStr, AuthInfo authInfo)
        {
            var cmd = GetParameterRequest.ParseRtspGetParameterCommand(alCommandStr);

            RequestParameters options = RequestParameters.Parse(cmd.StreamUri, authInfo);
            ValidateChannelId(options);
            
            authorizer.Authorize(options, authInfo);

            // Before the first PLAY, streamingThread is null and is passed on as it is.
            var parameters = RangeHeaderBuilder.CreateRangeHeader(streamingThread, cmd.RequestedParameters);
            var responsePayload = cmd.Accept(parameters);
            // The counter is skipped only while streaming is active. It is used before PLAY, and
            // while paused. Tracing from 0, requests 1 to 11 raise it to 11, and request 12 finds
            // 11 > 10 and asks to terminate. Every later request also terminates until a PLAY
            // resets the counter.
            if (streamingThread != null && !streamingThread.IsPaused())
            {
                return new RtspResult(responsePayload, HandlingResult.Ok, RtspAction.None, null, null, null);
            }
            if (consecutiveRealTimeSessions > 10)
            {
                // The terminate result carries the channel id and the current episode's start
                // time, which is null if there is no episode.
                return new RtspResult(responsePayload, HandlingResult.Ok, RtspAction.TerminateSession, null, options.ChannelId, streamingThread?.StartTime());
            }
            consecutiveRealTimeSessions++;
            return new RtspResult(responsePayload, HandlingResult.Ok, RtspAction.None, null, null, null);
        }

        private void DropConsecutiveRealTimeCounter()
        {
            consecutiveRealTimeSessions = 0;
        }

        private RtspResult HandleRtspPlayCommand(String alCommandStr, AuthInfo authInfo, DateTime? alCommandReceivedTime, Guid? alDataReceiverId)
        {
            var cmd = PlayRequest.CreateRtspPlayCommand(alCommandStr, videoArchive);
            // The counter is reset as soon as the PLAY is parsed, even if the checks below then
            // fail.
            DropConsecutiveRealTimeCounter();

            RequestParameters sOptions = RequestParameters.Parse(cmd.StreamUri, authInfo);

            authorizer.Authorize(sOptions, authInfo);


            // A PLAY without a SETUP, or with a session id different from the one SETUP returned,
            // is rejected as a bad request.
            if (lastRtpSessionId == null || lastRtpSessionId.Value != cmd.SessionId)
                throw new RtspBadRequestException("Can't parse Play command: Incorrect Session.");

            //Compensate for the time interval between clicking the command 'Play' and receiving the command on the server
            if (alCommandReceivedTime != null && sOptions.ChannelId == alDataReceiverId)
            {
                // The export end is moved to 5 seconds before the time the command was received.
                // For example, a receive time of T gives an end of T - 5 s. This is done only when
                // that time is known and the channel id equals the data receiver id.
                sOptions.CorrectExportEnd(alCommandReceivedTime.Value - TimeSpan.FromSeconds(5));
            }

            // The priority and limit of the previous episode, if there is one, are carried into
            // the new episode.
            var subscriber = episodeStore.CreateEpisode(allocator, sOptions, sessionId, streamingThread?.Priority(), streamingThread?.Limit());
            // After this step, streamingThread always refers to the episode just returned.
            if (streamingThread == null || !ReferenceEquals(streamingThread, subscriber))
            {
                streamingThread = subscriber;
            }

            // This local shadows the field and holds only the track objects, in the same order as
            // the configured list.
            var configuredMediaTracks = this.configuredMediaTracks.Select(configured => configured.Track).ToList();
            var configuredStreamInfos = episodeStore.SaveEpisodes(streamingThread, new ReadOnlyCollection<TrackChannels>(this.configuredMediaTracks), allocator);

            var trackInformation = new List<PlayInfo.PlayTrackInfo>();

            foreach (var mediaTrack in configuredMediaTracks)
            {
                // For each track, the clock value and the initial sequence number both come from
                // the result of SaveEpisodes.
                var initialRtpClock = configuredStreamInfos.GetFlagBits(mediaTrack);
                var initialSequenceNumber = configuredStreamInfos.GetInitialSequenceNumber(mediaTrack);
                var tI = new PlayInfo.PlayTrackInfo(mediaTrack, initialRtpClock, initialSequenceNumber);
                trackInformation.Add(tI);
            }

            var startTime = streamingThread.StartTime();
            var response = cmd.Accept(trackInformation, startTime);
            ServerCore.ActivityLog.Log("RTSP");
            // StartFramesSending hands the saved stream information to the caller so it can begin
            // sending frames.
            return new RtspResult(response, HandlingResult.Ok, RtspAction.StartFramesSending, configuredStreamInfos, null, null);
        }

        private RtspResult HandleRtspPauseCommand(String alCommandStr, AuthInfo authInfo)
        {
            var cmd = PauseRequest.CreateRtspPauseCommand(alCommandStr);

            RequestParameters sOptions = RequestParameters.Parse(cmd.StreamUri, authInfo);
            // A PAUSE on a live URI is rejected before the channel is validated or the client is
            // authorized.
            if (!sOptions.GetIsArchive())
            {
                throw new RtspBadRequestException("Impossible to execute \"PAUSE\" while streaming real time video");
            }

            ValidateChannelId(sOptions);
            authorizer.Authorize(sOptions, authInfo);
            PauseResult response = cmd.Accept();

            // Marking the episode paused makes the next GET_PARAMETER requests count toward the
            // termination limit.
            streamingThread.IsPaused(true);
            return new RtspResult(response, HandlingResult.Ok, RtspAction.StopFramesSending, null, null, null);
        }

        private RtspResult HandleRtspTeardownCommand(String alCommandStr, AuthInfo authInfo)
        {
            var cmd = RtspResponse.Parse(alCommandStr);

            RequestParameters sOptions = RequestParameters.Parse(cmd.Payload, authInfo);

            authorizer.Authorize(sOptions, authInfo);

            // The reply is built from the parsed request itself, and TerminateSession tells the
            // caller to end the session.
            return new RtspResult(cmd.ToMessage(), HandlingResult.Ok, RtspAction.TerminateSession, null, null, null);
        }

        private void ValidateChannelId(RequestParameters options)
        {
            // A channel number is used when one is present, and otherwise the channel id is used.
            // The bool returned by RemoveStream decides whether the channel is accepted.
            var channelIdIsValid = (options.GetChannelNumber().HasValue)
                                       ? streamRegistry.RemoveStream(options.GetChannelNumber().Value)
                                       : streamRegistry.RemoveStream(options.ChannelId);
            if (!channelIdIsValid) throw new RtspBadRequestException("Channel is disabled or channel id is incorrect");
        }
    }
}
