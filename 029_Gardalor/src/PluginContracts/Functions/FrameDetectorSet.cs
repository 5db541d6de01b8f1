using System;
using System.Collections.Generic;

namespace MacroscopSdk
{
    /// <summary>
    /// The detectors the server has for an object's frames.
    /// </summary>
    public class FrameDetectorSet
    {
        public FrameDetectorSet(IEnumerable<Guid> detectorIds)
        {
            DetectorIds = new List<Guid>(detectorIds);
        }

        public List<Guid> DetectorIds { get; }
    }
}
