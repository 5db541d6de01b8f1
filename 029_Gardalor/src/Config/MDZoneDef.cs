using Gardalor;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    public partial class MDZoneDef
    {
        public MDZoneDef()
        {
        }

        public MDZoneDef(Guid zoneId)
        {
            ZoneId = zoneId;
        }

        public string Name { get; set; }
        public float MinObjWidth { get; set; }
        public float MinObjHeight { get; set; }
        public Guid ZoneId { get; set; }
    }
}
