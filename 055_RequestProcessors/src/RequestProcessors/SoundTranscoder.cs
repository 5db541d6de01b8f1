/*
 * Converts sound frames into one target encoding format chosen at construction. The constructor
 * rejects JPEG and Undefined formats and takes a decoding handle from the service. TranscodeSound
 * returns a copy when the source already has the target format; otherwise it re-encodes through
 * the handle and tags each result with a sequence id and a running number. A lock serializes
 * calls, so the handle and the counter are used by one thread at a time. Dispose releases the
 * handle and logs any failure.
 */
using System;
using Gardalor;
using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    internal class SoundTranscoder : IDisposable
    {
        private readonly FrameEncodingFormats outputEncodingFormat;
        private readonly FrameDecodingHandle frameDecoderHandle;
        private readonly object lockObj = new object();
        /// <summary>
        /// Each instance has its own sequence. frameNum starts at 0 and rises by one per transcoded
        /// frame, while frames returned as copies use no number.
        /// </summary>
        private readonly Guid seqId = Guid.NewGuid();
        private int frameNum;

        public SoundTranscoder(FrameEncodingFormats outputEncodingFormats,
            FrameDecodingService frameDecodingService)
        {
            if (frameDecodingService == null)
            {
                throw new ArgumentNullException("frameDecodingService");
            }
            if (outputEncodingFormats.IsLiveJpeg() ||
                outputEncodingFormats.IsArchiveJpeg() ||
                outputEncodingFormats == FrameEncodingFormats.Undefined)
            {
                throw new ArgumentOutOfRangeException("outputEncodingFormats");
            }

            this.frameDecoderHandle = frameDecodingService.GetDecodingHandle();
            this.outputEncodingFormat = outputEncodingFormats;
        }

        /// <summary>
        /// Перекодировать звук в нужный формат.
        /// </summary>
        /// <param name="sourceFrame"></param>
        /// <returns>Перекодированный кадр</returns>
        public FrameRef TranscodeSound(FrameRef sourceFrame)
        {
            lock (lockObj)
            {
                // A frame already in the target format is only copied, with no decoding work and
                // no new id.
                if (sourceFrame.FrameWrapper.EncodingFormat == this.outputEncodingFormat)
                {
                    return sourceFrame.GetCopy();
                }
                //выполнить декодиирование+перекодирование
                var data = frameDecoderHandle.TranscodeSound(sourceFrame, this.outputEncodingFormat);
                // A null result becomes a GardalorException; the lock statement still releases the
                // lock when this throws.
                if (data == null)
                {
                    throw new GardalorException("Error when transcoing Sound");
                }
                // The returned bytes are wrapped in a RawG711UFrame and given a new FrameId from
                // this transcoder's sequence.
                var wrapper = RawFrameWrapper.CreateFromRawFrame(new RawG711UFrame(data));
                wrapper.Id = new FrameId
                {
                    SeqId = seqId,
                    NumInSeq = frameNum++
                };
                // The source id is kept, so the result still points to the frame's origin.
                return new FrameRef(wrapper, sourceFrame.SrcId);
            }
        }

        public void Dispose()
        {
            try
            {
                // The using statement disposes the handle, and skips disposal if the handle is
                // null.
                using (frameDecoderHandle)
                { }
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "SoundTranscoder->Dispose");
            }
        }
    }
}
