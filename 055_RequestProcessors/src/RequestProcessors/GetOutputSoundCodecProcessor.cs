/*
 * Looks up the output sound codec for a requested channel and returns it as the single streamed
 * reply. The channel's config gives the device IP and device type. Codecs are cached per IP in a
 * static dictionary shared by every instance of this processor. On a cache miss, the device type's
 * speaker codec factory builds the codec while that factory is locked, and the cache is checked
 * again before building. Validation rejects channels that the server core does not report as
 * real-time cameras.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.Util;
using Localization;
using Logging;
using ServerCore;
using BrirarelSdk;
using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    class GetOutputSoundCodecProcessor
        : StreamedRequestProcessor<GetOutputSoundCodecRequest, OutputSoundCodec>
    {
        private bool workDone;

        /// <summary>
        /// Shared across all processor instances and keyed by device IP, so channels on the same IP
        /// reuse one codec; every access locks the dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, OutputSoundCodec> codecsByIp = new Dictionary<string, OutputSoundCodec>();
        private readonly IChannelsConfigReader channelsConfigReader;

        private readonly DataQueue<OutputSoundCodec> codecQueue;

        public override string ToString()
        {
            return "GetOutputSoundCodecRequestProcessor";
        }

        public GetOutputSoundCodecProcessor(IChannelsConfigReader channelsConfig)
            : base()
        {
            // Capacity 1 and MaxSentObjects 1: each request streams exactly one codec object.
            codecQueue = new DataQueue<OutputSoundCodec>(1, needFullDecode: false, false);
            channelsConfigReader = channelsConfig;

            queueReader = codecQueue;
            MaxSentObjects = 1;
        }
        protected override void _Initialize(GetOutputSoundCodecRequest request)
        {

        }
        protected override void _PrepareDataForSending(GetOutputSoundCodecRequest request)
        {
            SecChannel chDef = channelsConfigReader.FindChannelConfig(request.ChannelId).ChDef;
            string ip = chDef.Ip;
            OutputSoundCodec ret;
            lock (codecsByIp)
            {
                // Fast path: a cached codec is queued without touching the factory.
                if (codecsByIp.TryGetValue(ip, out ret))
                {
                    codecQueue.Enqueue(ret);
                    workDone = true;
                    return;
                }
            }

            SoundCodecFactory factory = AnalyticsQueryCatalog.Instance.DeviceTypes[chDef.DevTypeId].SpeakerCodecFactory;
            // Locking the factory serialises codec creation for this device type. The cache is
            // re-read inside the lock because another request may have added the IP between the
            // first check and taking this lock.
            lock (factory)
            {
                bool found;
                lock (codecsByIp)
                {
                    found = codecsByIp.TryGetValue(ip, out ret);
                }

                if (found == false)
                {
                    try
                    {
                        ret = factory(chDef.ExtractConnectionParameters());
                    }
                    catch (OutOfMemoryException)
                    {
                        // Out-of-memory is rethrown; any other factory failure is only logged, and
                        // ret keeps the null default from the failed TryGetValue.
                        throw;
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.LogError(e, "Could not get a sound codec to transmit sound");
                    }

                    // Only non-null codecs that are not DynamicOutputSoundCodec are cached, so
                    // dynamic codecs are rebuilt on every request.
                    if (ret != null && !(ret is DynamicOutputSoundCodec))
                    {
                        lock (codecsByIp)
                        {
                            codecsByIp.Add(chDef.Ip, ret);
                        }
                    }
                }
            }
            codecQueue.Enqueue(ret);
            workDone = true;
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }
        protected override void _Release()
        {

        }
        protected override Exception _ValidateRequestSafe(GetOutputSoundCodecRequest request)
        {
            // Returns the error instead of throwing; falls through to the base validation only
            // when the channel is served in real time.
            if (!ServerCoreAccessor.HasRealTimeCamera(request.ChannelId))
            {
                return new GardalorException(CommonStrings.GetOutputSoundCodecRequestProcessor_ChannelNotOnServerError);
            }
            return base._ValidateRequestSafe(request);
        }
    }
}
