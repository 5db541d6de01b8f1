/*
 * Describes a work time zone as two camera lists, in-cameras and out-cameras, plus an id and an
 * optional name; GetCameras combines the two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FaceRecognition.Settings
{
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class WorkTimeZone
    {
        /// <summary>
        /// Copies both sequences into new lists, so a null sequence throws, and gives the zone a
        /// new random id; Name stays null.
        /// </summary>
        public WorkTimeZone(IEnumerable<Guid> inCameraIds, IEnumerable<Guid> outCameraIds)
        {
            InCameraIds = inCameraIds.ToList();
            OutCameraIds = outCameraIds.ToList();
            ZoneId = Guid.NewGuid();
        }

        /// <summary>
        /// Runs the first constructor, then replaces its generated id with zoneId, so a known id
        /// can be kept.
        /// </summary>
        public WorkTimeZone(IEnumerable<Guid> inCameraIds, IEnumerable<Guid> outCameraIds, Guid zoneId) 
            : this(inCameraIds, outCameraIds)
        {
            ZoneId = zoneId;
        }
        
        public List<Guid> InCameraIds { get; set; }

        public List<Guid> OutCameraIds { get; set; }

        public string Name { get; set; }

        public Guid ZoneId { get; }

        /// <summary>
        /// Returns a new list with in-cameras first, then out-cameras; a camera present in both
        /// lists appears twice.
        /// </summary>
        public List<Guid> GetCameras()
        {
            var cameras = InCameraIds.ToList();
            cameras.AddRange(OutCameraIds);
            return cameras;
        }
    }
}
