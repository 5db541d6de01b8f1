/*
 * AAC sound frame that carries its profile alongside the shared sound format fields.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawAACFrame : RawSoundFrame
    {
        private AACProfile _profile;

        public RawAACFrame()
        {
        }

        /// <summary>
        /// Sets the profile and every format field from the arguments; the parameterless
        /// constructor leaves them all at their defaults.
        /// </summary>
        public RawAACFrame(IReferencedBytes refBytes, AACProfile profile, int samplesrate, int bitspersample, int channels, int bitrate)
        {
            _profile = profile;
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            Bitrate = bitrate;
        }

        public AACProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }
    }
}
