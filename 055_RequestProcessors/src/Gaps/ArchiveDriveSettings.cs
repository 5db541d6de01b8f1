using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    public class ArchiveDriveSettings
    {
        public bool Path { get; set; }
        public bool DriveName { get; set; }
        public Guid DriveId { get; set; }
        public object DriveStatus { get; set; }
        public bool MinFreeSpace { get; set; }
        public bool MaxArchiveSize { get; set; }
    }
}
