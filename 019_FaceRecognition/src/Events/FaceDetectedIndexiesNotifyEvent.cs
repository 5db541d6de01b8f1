/*
 * Defines an event reporting the processed indexes found on one frame, with the frame's timestamp,
 * an id and the event time inherited from RawEvent. The list is stored by reference.
 * FrameTimeStamp and EventTime are set separately, so they can differ.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using FaceRecognition.Common;

namespace FaceRecognition.Events
{
    [Serializable]
    [DistributeEventOnArchiveServer(false, true)]
    [Obfuscation(Exclude = true)]
    [Guid("2B54B814-2095-4721-9B33-14EBF930C45D")]
    public class FaceDetectedIndexiesNotifyEvent : RawEvent
    {
        public FaceDetectedIndexiesNotifyEvent(List<ProcessedIndex> processedIndexies, DateTime frameTimeStamp, Guid id, DateTime eventTime)
        {
            ProcessedIndexies = processedIndexies;
            FrameTimeStamp = frameTimeStamp;
            Id = id;
            EventTime = eventTime;
        }

        public List<ProcessedIndex> ProcessedIndexies { get; }

        public DateTime FrameTimeStamp { get; }

        public Guid Id { get; }
    }
}
