/*
 * Turns raw received frames into decoder frames and regroups audio frames of one codec.
 * CreateFrame hands MJPEG and dependency-based video to FrameWrapperFactory and picks an audio
 * frame class by the raw frame's runtime type. It then stamps any result with the wrapper's frame
 * info, receive time and source id. CreateRtpAacFrame rebuilds the AAC format from the RTP
 * stream's config before parsing the payload. MergeFrames joins equal-sized audio frames into one
 * and SplitFrame cuts one into fixed portions, each rebuilding output with the codec parameters of
 * the first or input frame, chosen by its concrete class.
 */
using System;
using System.Collections.Generic;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    /// Abstract with only static members, so it is used without an instance.
    /// </summary>
    public abstract class SoundFrameFactory
    {
        public static FrameDecoderCore CreateFrame(
          RawFrameWrapper wrapper,
          Guid sourceId,
          DateTime receivedTime)
        {
            FrameDecoderCore result = null;
            if (wrapper == null)
                return null;
            // The video checks come first, so a wrapper that is MJPEG or a codec with dependencies
            // never reaches the audio switch.
            if (wrapper.IsMjpeg() || wrapper.IsVideoCodecWithDependencies())
            {
                result = (FrameDecoderCore)FrameWrapperFactory.Create(wrapper);
            }
            else
            {
                // Cases are tried in order and the first matching type wins; each Ex variant is
                // listed before its plain counterpart. A raw frame type not listed leaves result
                // null.
                switch (wrapper.Frame)
                {
                    case RawPCMFrame _:
                        RawPCMFrame frame1 = (RawPCMFrame)wrapper.Frame;
                        // Each audio case passes the raw frame's undecoded data plus the codec
                        // parameters that class takes. The argument order differs per constructor:
                        // MSADPCM takes channels before bits per sample, and G726 takes the
                        // bitrate first.
                        result = new PCMFrame(((RawFrame)frame1).UndecodedRefData.ToUndecodedData(), frame1.SamplesPerSecond, frame1.BitsPerSample, frame1.Channels, frame1.BitOrder);
                        break;
                    case RawIMAFrame _:
                        RawIMAFrame frame2 = (RawIMAFrame)wrapper.Frame;
                        result = new IMAFrame(((RawFrame)frame2).UndecodedRefData.ToUndecodedData(), frame2.SamplesPerSecond, frame2.BitsPerSample, frame2.Channels, frame2.BitOrder);
                        break;
                    case RawMPEGAudioFrame _:
                        result = new MpegAudioSoundFrame(((RawFrame)(RawMPEGAudioFrame)wrapper.Frame).UndecodedRefData.ToUndecodedData());
                        break;
                    case RawMSADPCMFrame _:
                        RawMSADPCMFrame frame3 = (RawMSADPCMFrame)wrapper.Frame;
                        result = new MSADPCMFrame(((RawFrame)frame3).UndecodedRefData.ToUndecodedData(), frame3.SamplesPerSecond, frame3.Channels, frame3.BitsPerSample);
                        break;
                    case RawG711AFrameEx _:
                        RawG711AFrameEx frame4 = (RawG711AFrameEx)wrapper.Frame;
                        result = new G711AFrame(((RawFrame)frame4).UndecodedRefData.ToUndecodedData(), frame4.SamplesPerSecond);
                        break;
                    case RawG711AFrame _:
                        RawG711AFrame frame5 = (RawG711AFrame)wrapper.Frame;
                        result = new G711AFrame(((RawFrame)frame5).UndecodedRefData.ToUndecodedData(), frame5.SamplesPerSecond);
                        break;
                    case RawG711UFrameEx _:
                        RawG711UFrameEx frame6 = (RawG711UFrameEx)wrapper.Frame;
                        result = new G711UFrame(((RawFrame)frame6).UndecodedRefData.ToUndecodedData(), frame6.SamplesPerSecond);
                        break;
                    case RawG711UFrame _:
                        RawG711UFrame frame7 = (RawG711UFrame)wrapper.Frame;
                        result = new G711UFrame(((RawFrame)frame7).UndecodedRefData.ToUndecodedData(), frame7.SamplesPerSecond);
                        break;
                    case RawG7221Frame _:
                        RawG7221Frame frame8 = (RawG7221Frame)wrapper.Frame;
                        result = new G7221Frame(((RawFrame)frame8).UndecodedRefData.ToUndecodedData(), frame8.SamplesPerSecond, frame8.Bitrate);
                        break;
                    case RawG726Frame _:
                        RawG726Frame frame9 = (RawG726Frame)wrapper.Frame;
                        result = new G726Frame(((RawFrame)frame9).UndecodedRefData.ToUndecodedData(), frame9.Bitrate, frame9.BitOrder, frame9.SamplesPerSecond);
                        break;
                    case RawG729AFrame _:
                        result = new G729AFrame(((RawFrame)(RawG729AFrame)wrapper.Frame).UndecodedRefData.ToUndecodedData());
                        break;
                    case RawGSMAMRFrame _:
                        RawGSMAMRFrame frame10 = (RawGSMAMRFrame)wrapper.Frame;
                        result = new GSMAMRFrame(((RawFrame)frame10).UndecodedRefData.ToUndecodedData(), frame10.Bitrate);
                        break;
                    case RawAACFrame _:
                        RawAACFrame frame11 = (RawAACFrame)wrapper.Frame;
                        result = new AACFrame(((RawFrame)frame11).UndecodedRefData.ToUndecodedData(), frame11.Profile, frame11.SamplesPerSecond, frame11.BitsPerSample, frame11.Channels, frame11.Bitrate);
                        break;
                    case RawRTPAACFrame _:
                        // RTP AAC needs its config and SDP length fields parsed first, so it goes
                        // through CreateRtpAacFrame, which can return null.
                        result = SoundFrameFactory.CreateRtpAacFrame(wrapper.Frame as RawRTPAACFrame);
                        break;
                }
            }
            // Only a created frame is stamped. A null result, from an unlisted type or a failed
            // RTP parse, is returned as is. The video path's result is stamped the same way.
            if (result != null)
            {
                result.SetFrameInfo(wrapper);
                result.ReceivedTime = receivedTime;
                result.SourceId = sourceId;
            }
            return result;
        }

        private static FrameDecoderCore CreateRtpAacFrame(RawRTPAACFrame rtpFrame)
        {
            if (rtpFrame == null)
                return null;
            AACFormat format = new AACFormat();
            AACSDPFields sdpFields = new AACSDPFields();
            // Profile, sample rate, bits per sample and channel count come from the decoded
            // config; only the bitrate is taken from the RTP frame itself.
            AACDecoder.ConfigToAACFormat(format, rtpFrame.Config);
            sdpFields.indexDeltaLength = rtpFrame.IndexDeltaLength;
            sdpFields.indexLength = rtpFrame.IndexLength;
            sdpFields.sizeLength = rtpFrame.SizeLength;
            FrameDecoderCore result = null;
            UndecodedData data;
            // A failed parse leaves result null, and CreateFrame then skips stamping.
            if (AACDecoder.ParseRTPFrame(((RawFrame)rtpFrame).UndecodedRefData, out data, sdpFields))
                result = new AACFrame(data, format.profile, format.samplerate, format.bitspersample, format.channels, rtpFrame.Bitrate);
            return result;
        }

        public static SoundFrame MergeFrames(List<SoundFrame> frames)
        {
            // A null list, an empty list or a first frame without source data gives null.
            if (frames == null || frames.Count < 1 || frames[0].GetSource() == null)
                return null;
            SoundFrame soundFrame = null;
            // frameLength is the size every frame must match; totalLength starts with the first
            // frame, and the loop adds the rest.
            int frameLength = frames[0].GetSource().GetCount();
            int totalLength = frames[0].GetSource().GetCount();
            for (int index = 1; index < frames.Count; ++index)
            {
                // The test compares the byte count of the current frame with the first frame's
                // byte count.
                if (frames[index].GetSource() == null || frames[index].GetSource().GetCount() != frameLength)
                    return null;
                totalLength += frames[index].GetSource().GetCount();
            }
            // Example: three frames of 320 bytes pass the size check and give a 960-byte buffer.
            // Frame i is copied to offset 320 * i, so the frames land back to back in list order.
            UndecodedData merged = Gardalor.Util.ArrayConverter.ToUndecodedData(new byte[totalLength]);
            for (int index = 0; index < frames.Count; ++index)
                Buffer.BlockCopy((Array)frames[index].GetSource().GetArray(), frames[index].GetSource().GetOffset(), (Array)merged.GetArray(), merged.GetOffset() + frameLength * index, frameLength);
            // The output class and its codec parameters come from frames[0] alone; the other
            // frames are checked only for size. If frames[0] matches none of these classes, null
            // is returned.
            if (frames[0] is PCMFrame)
                soundFrame = new PCMFrame(merged, frames[0].SamplesPerSecond, frames[0].BitsPerSample, frames[0].Channels, (frames[0] as PCMFrame).BitOrder);
            else if (frames[0] is IMAFrame)
                soundFrame = new IMAFrame(merged, frames[0].SamplesPerSecond, frames[0].BitsPerSample, frames[0].Channels, (frames[0] as IMAFrame).BitOrder);
            else if (frames[0] is MSADPCMFrame)
                soundFrame = new MSADPCMFrame(merged, frames[0].SamplesPerSecond, frames[0].Channels, frames[0].BitsPerSample);
            else if (frames[0] is G711AFrame)
                soundFrame = new G711AFrame(merged, frames[0].SamplesPerSecond);
            else if (frames[0] is G711UFrame)
                soundFrame = new G711UFrame(merged, frames[0].SamplesPerSecond);
            else if (frames[0] is G7221Frame)
                soundFrame = new G7221Frame(merged, frames[0].SamplesPerSecond, frames[0].Bitrate);
            else if (frames[0] is G726Frame)
                soundFrame = new G726Frame(merged, frames[0].Bitrate, (frames[0] as G726Frame).BitOrder);
            else if (frames[0] is G729AFrame)
                soundFrame = new G729AFrame(merged);
            else if (frames[0] is GSMAMRFrame)
                soundFrame = new GSMAMRFrame(merged, frames[0].Bitrate);
            else if (frames[0] is AACFrame)
                soundFrame = new AACFrame(merged, (frames[0] as AACFrame).Profile, frames[0].SamplesPerSecond, frames[0].BitsPerSample, frames[0].Channels, frames[0].Bitrate);
            return soundFrame;
        }

        public static List<SoundFrame> SplitFrame(SoundFrame frame)
        {
            List<SoundFrame> soundFrameList = new List<SoundFrame>();
            // A PortionLength below 1 returns an empty list before the division below could divide
            // by zero.
            if (frame == null || frame.GetSource() == null || frame.PortionLength < 1)
                return soundFrameList;
            // Integer division drops any tail: 1000 bytes with a PortionLength of 320 give three
            // portions, and the last 40 bytes are not copied.
            int count = frame.GetSource().GetCount() / frame.PortionLength;
            for (int index = 0; index < count; ++index)
            {
                SoundFrame soundFrame = null;
                // Each portion is copied into a freshly allocated array of PortionLength bytes.
                UndecodedData portion = Gardalor.Util.ArrayConverter.ToUndecodedData(new byte[frame.PortionLength]);
                Buffer.BlockCopy((Array)frame.GetSource().GetArray(), frame.GetSource().GetOffset() + index * frame.PortionLength, (Array)portion.GetArray(), portion.GetOffset(), portion.GetCount());
                // Each piece is rebuilt with the input frame's codec parameters, chosen by its
                // concrete class.
                if (frame is PCMFrame)
                    soundFrame = new PCMFrame(portion, frame.SamplesPerSecond, frame.BitsPerSample, frame.Channels, (frame as PCMFrame).BitOrder);
                else if (frame is IMAFrame)
                    soundFrame = new IMAFrame(portion, frame.SamplesPerSecond, frame.BitsPerSample, frame.Channels, (frame as IMAFrame).BitOrder);
                else if (frame is MSADPCMFrame)
                    soundFrame = new MSADPCMFrame(portion, frame.SamplesPerSecond, frame.Channels, frame.BitsPerSample);
                else if (frame is G711AFrame)
                    soundFrame = new G711AFrame(portion, frame.SamplesPerSecond);
                else if (frame is G711UFrame)
                    soundFrame = new G711UFrame(portion, frame.SamplesPerSecond);
                else if (frame is G7221Frame)
                    soundFrame = new G7221Frame(portion, frame.SamplesPerSecond, frame.Bitrate);
                else if (frame is G726Frame)
                    soundFrame = new G726Frame(portion, frame.Bitrate, (frame as G726Frame).BitOrder);
                else if (frame is G729AFrame)
                    soundFrame = new G729AFrame(portion);
                else if (frame is GSMAMRFrame)
                    soundFrame = new GSMAMRFrame(portion, frame.Bitrate);
                else if (frame is AACFrame)
                    soundFrame = new AACFrame(portion, (frame as AACFrame).Profile, frame.SamplesPerSecond, frame.BitsPerSample, frame.Channels, frame.Bitrate);
                // For an input class that no branch matches, soundFrame stays null, and a null
                // entry is still added for each portion.
                soundFrameList.Add(soundFrame);
            }
            return soundFrameList;
        }
    }
}
