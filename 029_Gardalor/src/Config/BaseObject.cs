using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]

    public class BaseObject
    {
        // <gen>
        public Guid Id { get; set; }
        // </gen>
    }

    /// <summary>The map of the system: the plan and the objects placed on it.</summary>
    [Serializable]
    public class GisConfig
    {
        public GisPlan GisPlan { get; set; } = new GisPlan();
    }

    [Serializable]
    public class GisPlan
    {
        public List<Guid> Children { get; set; } = new List<Guid>();
        public List<BaseObject> Objects { get; set; } = new List<BaseObject>();
    }
}
