/*
 * Holds one camera's analytics configuration as a plain set of settable properties with no logic
 * of its own; the collection properties start as null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Gardalor.RealTimeFrameProviding;
using Gardalor.Analysis;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.Config;
namespace Gardalor.VideoAnalyticsServer {
    [Serializable]
    internal class AnalyticsCameraInfo {
        public Guid CameraId { get; set; }
        /// <summary>
        /// Settings stay as raw byte arrays keyed by Guid, so how they are read is left entirely to
        /// the code that consumes them.
        /// </summary>
        public Dictionary<Guid, byte[]> AnalystsSettings { get; set; }
        public List<Guid> AttachedAnalystsForEditing { get; set; }
        public Int32 AnalyzeTemp { get; set; }
        public SubStreamParameters StreamSettings { get; set; }
        public RotationModes StreamRotationMode { get; set; }
        public MotionDetectionSettings MotionDetectionSettings { get; set; }
        public PerspectiveInitialiseSettings PerspectiveSettings { get; set; }
    }
}
