/*
 * Holds one media frame as its type plus a list of RTP packets. A disposed flag makes GetPackets
 * and CreateCopy throw after disposal. IsVideo and IsSkippableVideo classify the frame by type for
 * FrameQueue.
 */
using System;

namespace RequestProcessors
{
    class RtpFrame : Gardalor.IReferencedData, IDisposable
    {
        #region public readonly fields
        public readonly Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes FrameType;
        #endregion
        #region private fields
        private readonly Gardalor.ReferencedList<RtpPacket> packets;
        /// <summary>
        /// The flag is volatile so that a read on another thread sees disposal.
        /// </summary>
        private volatile bool disposed;
        #endregion

        #region public properties
        public Gardalor.ReferencedList<RtpPacket> GetPackets()
        {
            if (disposed) throw new System.ObjectDisposedException("Rtsp gjyioiwwr");
            return packets;
        }
        #endregion

        #region Constructors
        public RtpFrame(Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes frameType, Gardalor.ReferencedList<RtpPacket> rtpPackets)
        {
            if (rtpPackets == null) throw new ArgumentNullException("rtpPackets");
            FrameType = frameType;
            // The frame keeps the list returned by CreateReferencedListCopy rather than the
            // argument itself. Disposing the frame disposes only that list.
            packets = rtpPackets.CreateReferencedListCopy();
        }
        #endregion

        #region public methods
        public void Dispose()
        {
            if (disposed) return;
            try
            {
                packets.Dispose();
                // The flag is set only after packets.Dispose succeeds. If disposal fails, the
                // error is logged and the flag stays false, so a later Dispose tries again.
                disposed = true;
            }
            catch (Exception exception)
            {
                MediaLog.LogError(exception, "Rtsp Disposed dfg,dgflfdlg");
            }
        }
        public Gardalor.IReferencedData CreateReferencedCopy()
        {
            return CreateCopy();
        }
        #endregion

        public RtpFrame CreateCopy()
        {
            if (disposed) throw new System.ObjectDisposedException("Rtsp gfdmfdmlaadl");
            // The new frame goes through the constructor, so it holds its own list taken from this
            // frame's packets.
            return new RtpFrame(FrameType, packets);
        }
        public bool IsVideo()
        {
            // G711U is the only type treated as audio, and every other type counts as video.
            return FrameType != Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes.G711U;
        }
        public bool IsSkippableVideo()
        {
            // This is also true for G711U, but callers test IsVideo first.
            return FrameType != Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes.H264P
              && FrameType != Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes.H264B
              && FrameType != Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes.H265P;
        }
    }
}
