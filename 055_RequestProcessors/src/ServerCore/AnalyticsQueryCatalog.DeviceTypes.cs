using System;
using System.Collections.Concurrent;

namespace ServerCore
{
    /// <summary>The device types of the server's camera drivers, by id (the server registers them as it loads its driver plug-ins).</summary>
    public partial class AnalyticsQueryCatalog
    {
        public ConcurrentDictionary<Guid, Logging.DeviceTypeDescriptor> DeviceTypes { get; } = new ConcurrentDictionary<Guid, Logging.DeviceTypeDescriptor>();
    }
}

namespace Logging
{
    /// <summary>
    /// A device type as the request layer reads it: the codec its speaker takes by default (a
    /// DynamicOutputSoundCodec when it depends on the camera, built by OutputSoundCodecFactory from the
    /// channel's connection parameters); null when the device type has no sound output.
    /// </summary>
    public class DeviceTypeDescriptor
    {
        public DeviceTypeDescriptor(Guid id, Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec defaultOutputSoundCodec,
            Gardalor.Common.OutputSoundCodecFactory outputSoundCodecFactory = null)
        {
            Id = id;
            DefaultOutputSoundCodec = defaultOutputSoundCodec;
            OutputSoundCodecFactory = outputSoundCodecFactory;
            SpeakerCodecFactory = parameters => DefaultOutputSoundCodec is Gardalor.IpDevices.OutputSoundCodecs.DynamicOutputSoundCodec && OutputSoundCodecFactory != null
                ? OutputSoundCodecFactory(parameters) : DefaultOutputSoundCodec;
        }

        /// <summary>The speaker's codec for a channel's connection: the default, or the factory's when it depends on the camera.</summary>
        public Gardalor.Common.OutputSoundCodecFactory SpeakerCodecFactory { get; }

        public Guid Id { get; }

        public Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec DefaultOutputSoundCodec { get; }

        public Gardalor.Common.OutputSoundCodecFactory OutputSoundCodecFactory { get; }
    }
}
