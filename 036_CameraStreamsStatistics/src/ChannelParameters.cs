/*
 * Mutable holder for the per-channel values that FrameIntervalCalculator reads: channel id, user,
 * stream type, a GOP flag, a GOP length and a key-frame-only flag. Values are set one by one
 * through setters, as ChannelRequestExtensions does, and read back through getters. Nothing is
 * validated, so an unset field keeps its default: empty Guid, null user, false or 0.
 */
using System;
using Gardalor.Config;
using Gardalor.IpDevices;

namespace CameraStreamsStatistics
{
    internal class ChannelParameters
    {
        private Guid _channelId;
        private User _user;
        private ChannelStreamTypes _streamType;
        private bool _usesGop;
        /// <summary>
        /// Used as a multiplier on the frame interval when the GOP flag is set.
        /// FrameIntervalCalculator also compares it with 2 to choose between GOP and plain frame
        /// statistics.
        /// </summary>
        private double _gopLength;
        private bool _isKeyFrameOnly;

        public Guid GetChannelId()
        {
            return _channelId;
        }

        public void SetChannelId(Guid channelId)
        {
            _channelId = channelId;
        }

        public User GetUser()
        {
            return _user;
        }

        public void SetUser(User user)
        {
            _user = user;
        }

        public ChannelStreamTypes GetStreamType()
        {
            return _streamType;
        }

        public void SetStreamType(ChannelStreamTypes streamType)
        {
            _streamType = streamType;
        }

        public bool UsesGop()
        {
            return _usesGop;
        }

        public void SetUsesGop(bool usesGop)
        {
            _usesGop = usesGop;
        }

        public double GetGopLength()
        {
            return _gopLength;
        }

        public void SetGopLength(double gopLength)
        {
            _gopLength = gopLength;
        }

        public bool IsKeyFrameOnly()
        {
            return _isKeyFrameOnly;
        }

        public void SetIsKeyFrameOnly(bool isKeyFrameOnly)
        {
            _isKeyFrameOnly = isKeyFrameOnly;
        }
    }
}
