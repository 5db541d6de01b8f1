using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class SecMapsSwitcher
    {
        // <gen>
        public List<object> Maps { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        // </gen>
    }
}
