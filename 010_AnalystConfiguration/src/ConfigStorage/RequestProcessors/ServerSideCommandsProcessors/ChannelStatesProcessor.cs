/*
 * Defines the serializable channel and stream state shapes and the command that fills them for the
 * calling user. The processor walks the configured channels and keeps those that are enabled and
 * granted to the user for both archive and real-time viewing. It resolves each one through the
 * user-bound ExecutionContext and records its archive recording flag, stream states and
 * analog-camera flag. Channels the context cannot resolve are left out rather than reported.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Runtime.Serialization;
using Gardalor.IpDevices;
using AccessRules;

namespace ConfigStorage.RequestProcessors.ServerSideCommandsProcessors
{
    /// <summary>
    /// Holds one stream's type and state as enum names in strings, so the payload carries text
    /// instead of numeric enum values.
    /// </summary>
    [Serializable]
    [ConfigStorageRequest]
    public class Stream
    {
        public string Type;
        public string State;

        public Stream()
        {

        }

        public Stream(ChannelStreamTypes streamType, StreamState streamState)
        {
            this.Type = streamType.ToString();
            this.State = streamState.ToString();
        }
    }

    [Serializable]
    [ConfigStorageRequest]
    public class ChannelState
    {
        public Guid Id;

        public bool IsRecordingOn;

        public Stream[] StreamsStates;

        /// <summary>
        /// OptionalField lets serialized data that lacks this field still deserialize, with the
        /// field left false.
        /// </summary>
        [OptionalField]
        public bool IsAnalogCameraConnected;

        [NonSerialized]
        private object _rootLock = new object();

        public ChannelState()
        {

        }

        public ChannelState(Guid id, bool isRecordingOn, Stream[] streamsStates, bool isAnalogCameraConnected)
        {
            Id = id;
            this.IsRecordingOn = isRecordingOn;
            StreamsStates = streamsStates;
            this.IsAnalogCameraConnected = isAnalogCameraConnected;
        }
    }
}

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using ChannelState = ConfigStorage.RequestProcessors.ServerSideCommandsProcessors.ChannelState;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using AppEnvironment;

    public class ChannelStatesProcessor : UserCommandProcessorBase
    {
        public ChannelStatesProcessor(ICommonConfigReader configReader, ChannelFactory channelFactory) : base(configReader, channelFactory)
        {
        }

        protected override object Execute(ExecutionContext context)
        {
            var result = new List<ChannelState>();
            var commonConfig = GetConfigReader().GetCommonConfig();
            // A channel must pass all three filters, so a user who has real-time access to a
            // channel but no archive access gets no entry for it.
            var channelsForReading = from channel in commonConfig.ChannelsConfig.SecChannels
                                     where !channel.IsDisabled
                                     where commonConfig.IsGrantedArchiveForUser(this.user, channel.Id)
                                     where commonConfig.IsGrantedRtForUser(this.user, channel.Id)
                                     select channel.Id;
            foreach (var channelId in channelsForReading)
            {
                // The context here is the processor itself, and its lookup passes the user's
                // AuthInfo to the channel factory. A null result skips that channel instead of
                // failing the whole list.
                var channel = context.GetRealTimeCameraChannel(channelId);
                if (channel == null)
                    continue;

                var channelState = new ChannelState(
                    channelId,
                    channel.State.ArchiveRec,
                    channel.GetStreamStateCopy().Select(pair => new Stream(pair.Key, pair.Value)).ToArray(),
                    channel.IsAnalogCameraConnected);

                result.Add(channelState);
            }
            return result;

        }
    }
}
