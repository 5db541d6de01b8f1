using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class SecMap
    {
        // <gen>
        public string Name { get; set; }
        public Guid Id { get; set; }
        public GridTypes GridType { get; set; }
        // </gen>
    }
}
