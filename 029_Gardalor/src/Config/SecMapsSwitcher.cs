using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class SecMapsSwitcher
    {
        // <gen>
        public List<SecMap> Maps { get; set; } = new List<SecMap>();
        public Guid Id { get; set; }
        public string Name { get; set; }
        // </gen>
    }
}
