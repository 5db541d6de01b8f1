/*
 * Abstract, serializable base for output sound codec settings: subclasses fill the protected
 * fields in their constructors, and callers read them through read-only properties, with any field
 * left unset reading 0.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public abstract class OutputSoundCodec
    {
        protected int _samplesRate;
        protected int _bitsPerSample;
        protected int _channels;
        protected int _desiredCompressedPortionSize;

        public int SamplesRate => _samplesRate;

        public int BitsPerSample => _bitsPerSample;

        public int Channels => _channels;

        public int DesiredCompressedPortionSize => _desiredCompressedPortionSize;
    }
}
