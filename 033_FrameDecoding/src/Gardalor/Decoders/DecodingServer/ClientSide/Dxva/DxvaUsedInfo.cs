/*
 * Holds a serializable record of one client's GPU decoding usage on a device: megapixel rate and
 * GPU channel count, with the creation time set in UTC by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Gardalor.Decoders.DecodingServer.ClientSide.Dxva
{
    [Serializable]
    [BufferContracts.ErrorReporting]
    internal class DxvaUsedInfo
    {
        /// <summary>
        /// OptionalField lets data missing these fields still deserialize, leaving their default
        /// values.
        /// </summary>
        [OptionalField] public readonly Guid ClientId;
        [OptionalField] public readonly Guid DeviceIdentifier;
        [OptionalField] public readonly double MegapixelsPerSecond;
        [OptionalField] public readonly int GpuChannels;
        [OptionalField] public readonly DateTime CreationTimeUtc;


        public DxvaUsedInfo(Guid clientId, Guid deviceIdentifier, double megapixelsPerSecond, int gpuChannels)
        {
            ClientId = clientId;
            DeviceIdentifier = deviceIdentifier;
            MegapixelsPerSecond = megapixelsPerSecond;
            GpuChannels = gpuChannels;
            CreationTimeUtc = DateTime.UtcNow;
        }
    }
}
