/*
 * Helpers for undecoded frames: a dependency test by runtime type, a sound-parameter equality
 * check and the play time of a PCM frame.
 */
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;

namespace Gardalor.RealTimeFrameProviding
{
    public static class RawUndecodedFramesExtensions
    {
        public static bool IsDependentFrame(this RawFrame rawFrame)
        {
            // Decided by concrete class: MPEG-4 P, H.264 P/B, HEVC P/B and MxPEG P frames count as
            // dependent.
            return rawFrame is RawMPEG4PFrame || rawFrame is RawH264BFrame || rawFrame is RawH264PFrame 
                   || rawFrame is RawHevcBFrame || rawFrame is RawHevcPFrame || rawFrame is RawMxPegPFrame; 
        }

        /// <summary>
        /// Признак равенства с этим фреймом
        /// sample rate и количество каналов
        /// </summary>
        public static bool IsEqualSoundParameters(this RawSoundFrame v1, RawSoundFrame v2)
        {
            // All four fields must match, Bitrate and BitsPerSample included.
            return v1.Bitrate == v2.Bitrate 
                && v1.Channels == v2.Channels 
                && v1.BitsPerSample == v2.BitsPerSample 
                && v1.SamplesPerSecond == v2.SamplesPerSecond;
        }

        /// <summary>
        /// Длительность одного фрейма в миллисекундах, линейный pcm
        /// </summary>
        public static double GetDurationMs(this RawPCMFrame frame)
        {
            // Data length divided by bytes per second. For example, 3200 bytes with 2 channels, 16
            // bits and 8000 Hz give 3200000/2/2/8000 = 100 ms.
            return frame.UndecodedRefData.Length*1000.0/frame.Channels/(frame.BitsPerSample/8)/frame.SamplesPerSecond;
        }
    }
}
