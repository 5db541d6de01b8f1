using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public partial class Plan
    {
        // <gen>
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int ChildrenCount { get; set; }
        public List<Guid> Children { get; set; }
        public Guid Parent { get; set; }
        public Guid ImageId { get; set; }
        // </gen>
    }
}
