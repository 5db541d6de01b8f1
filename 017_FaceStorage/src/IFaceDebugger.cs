/*
 * Declares a recorder that keeps detected faces as debug events and returns those since a given
 * time, plus collected debug data.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;

    using FaceRecognition.Common;

    public interface IFaceDebugger
    {
        void RecordDebugEvent(DetectedFace face);

        List<DetectedFace> GetDebugEvents(DateTime since);

        List<FaceDebugData> GetDebugData();
    }
}
