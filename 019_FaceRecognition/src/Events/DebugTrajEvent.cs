/*
 * Defines an event that carries a list of per-face debug data. The list given to the constructor
 * is kept by reference, so later changes to it show through DebugDatas.
 */
using FaceRecognition.Common;

namespace FaceRecognition.Events
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Gardalor.RealTimeFrameProviding;
    using Newtonsoft.Json;

    [Serializable]
    [Guid("9DBC26CC-B3B3-47D8-A33B-A2502E90F34C")]
    [Obfuscation(Exclude = true)]
    public class DebugTrajEvent : RawEvent
    {
        private readonly List<FaceDebugData> _debugDatas;

        public DebugTrajEvent(List<FaceDebugData> debugDatas)
        {
            _debugDatas = debugDatas;
        }

        public List<FaceDebugData> DebugDatas
        {
            get { return _debugDatas; }
        }
    }
}
