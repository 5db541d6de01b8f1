using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ArchiveMarkCategory
    {
        // <gen>
        public Guid Id { get; set; }
        public string Name { get; set; }
        // </gen>
    }
}
