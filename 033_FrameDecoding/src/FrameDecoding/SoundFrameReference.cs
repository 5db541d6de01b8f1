/*
 * Wraps a sound frame as a reference-counted decoded frame whose accessors read straight from the
 * shared frame. Dispose releases one pending count, and CreateReferencedCopy takes a new count
 * before wrapping, so each copy is released on its own.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Contracts;
using Gardalor;

namespace FrameDecoding {
    public class SoundFrameReference: FrameResult, DecodedFrame {
        private Gardalor.Sound.SoundFrame soundFrame;
        private volatile bool disposed; //isdisposed

        /// <summary>
        /// No count is taken here, so the caller must already hold the one this wrapper releases.
        /// </summary>
        public SoundFrameReference(Gardalor.Sound.SoundFrame sFrame) {
            if(sFrame == null)
                throw new ArgumentNullException(nameof(sFrame));
            soundFrame= sFrame;
        }

        /// <summary>
        /// The flag makes repeat calls no-ops so the count drops only once; afterwards soundFrame
        /// is null and every accessor throws.
        /// </summary>
        public void Dispose() {
            if(!disposed) {
                disposed= true;
                soundFrame.DecrementPendingCount(1);
                soundFrame= null;
            }
        }

        public DecodedFrame ToFrameReference() {
            return (DecodedFrame)CreateReferencedCopy();
        }

        public Gardalor.IReferencedData CreateReferencedCopy() {
            soundFrame.IncrementPendingCount(1);
            return new SoundFrameReference(soundFrame);
        }

        public Guid SourceId() {
            return soundFrame.SourceId;
        }

        public DateTime Timestamp() {
            return soundFrame.TimeStamp;
        }

        public bool IsEncoded() {
            return false;
        }

        public FrameEncodingFormats EncodingFormat() {
            return soundFrame.EncodingFormat;
        }

        public int BitsPerSample() {
            return soundFrame.BitsPerSample;
        }

        public int SamplesPerSecond() {
            return soundFrame.SamplesPerSecond;
        }

        public int Channels() {
            return soundFrame.Channels;
        }

        public int Bitrate() {
            return soundFrame.Bitrate;
        }

        public Gardalor.Sound.WaveFormat Format() {
            return soundFrame.Format;
        }

        /// <summary>
        /// Returns null when the decoded data is not a byte array.
        /// </summary>
        public byte[] Data() {
            return soundFrame.GetDecodedData() as byte[];
        }

        public double DurationMs() {
            return soundFrame.LengthMs();
        }
    }
}
