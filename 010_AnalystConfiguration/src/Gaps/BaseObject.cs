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
}
