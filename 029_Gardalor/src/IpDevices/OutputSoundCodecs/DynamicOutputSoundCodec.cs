/*
 * Codec type with no settings, so every inherited value stays 0.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class DynamicOutputSoundCodec : OutputSoundCodec
    {
    }
}
