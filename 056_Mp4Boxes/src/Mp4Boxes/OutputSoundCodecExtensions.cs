/*
 * Compares two output sound codecs on their sample format and on the portion size they want.
 */
using Gardalor.Frames.Sound;
using Gardalor.IpDevices.OutputSoundCodecs;

namespace Mp4Boxes
{
    /// <summary>
    ///     Расширения звуковых кодеков вывода
    /// </summary>
    public static class OutputSoundCodecExtensions
    {
        /// <summary>
        ///     Определить соответствие выброта звука
        /// </summary>
        public static bool IsSameFormat(this OutputSoundCodec codec, OutputSoundCodec other)
        {
            // They match only when bits per sample, channels, desired compressed portion size and
            // sample rate are all equal. No other member is compared.
            return codec.BitsPerSample == other.BitsPerSample && codec.Channels == other.Channels &&
                   codec.DesiredCompressedPortionSize == other.DesiredCompressedPortionSize && codec.SamplesRate == other.SamplesRate;
        }
    }
}
