using System;
using System.Collections.Generic;

namespace Gardalor.Config.ConfigHash
{
    [Serializable]

    public class SingleUserConfigHash
    {
        public string HashString { get; set; }
        public Guid ConfigId { get; set; }
        public Guid UserId { get; set; }
    }
}
