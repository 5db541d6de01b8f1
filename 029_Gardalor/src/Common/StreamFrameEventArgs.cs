/*
 * Event data that carries a raw frame together with the channel stream type it belongs to.
 */
using System;
using Gardalor.Frames;
using Gardalor.IpDevices;

namespace Gardalor.Common
{
    public class StreamFrameEventArgs : EventArgs
    {
        private ChannelStreamTypes _streamType;
        private RawFrame _frame;

        public ChannelStreamTypes GetStreamType()
        {
            return _streamType;
        }

        /// <summary>
        /// The setters are public, so a handler can replace the stream type or frame on the same
        /// args object that other handlers receive.
        /// </summary>
        public void SetStreamType(ChannelStreamTypes streamType)
        {
            _streamType = streamType;
        }

        public RawFrame GetFrame()
        {
            return _frame;
        }

        public void SetFrame(RawFrame frame)
        {
            _frame = frame;
        }

        public StreamFrameEventArgs(ChannelStreamTypes channelStreamType, RawFrame frameData)
        {
            SetStreamType(channelStreamType);
            SetFrame(frameData);
        }
    }
}
