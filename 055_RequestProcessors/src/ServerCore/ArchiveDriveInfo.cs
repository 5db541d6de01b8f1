using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    [Serializable]
    public class ArchiveDriveInfo
    {
        public string Name { get; set; }
        public int TotalSize { get; set; }
        public int FreeSpace { get; set; }
        public System.IO.DriveType DriveType { get; set; }
    }
}
