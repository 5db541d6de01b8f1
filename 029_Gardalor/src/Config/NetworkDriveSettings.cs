using Gardalor;
using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    [Serializable]
    public class NetworkDriveSettings
    {
        public string DriveLetter { get; set; }
    }
}
