/*
 * Pairs a camera channel id with its list of face-detected events so the two travel together; the
 * list is held by reference as given, so later changes to it show through Events.
 */
using System;
using System.Collections.Generic;

namespace FaceStorage
{
    internal sealed class FaceEventBatch
    {
        public FaceEventBatch(Guid cameraChannelId, List<FaceRecognition.Events.FaceDetectedNotifyEvent> events)
        {
            _events = events;
            _channelId = cameraChannelId;
        }

        public Guid ChannelId => _channelId;

        public List<FaceRecognition.Events.FaceDetectedNotifyEvent> Events => _events;

        private readonly Guid _channelId;
        private readonly List<FaceRecognition.Events.FaceDetectedNotifyEvent> _events;
    }
}
