using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    public class EventDescription
    {
        public string GUIName { get; set; }
        public string FieldsDescription { get; set; }
        public bool GUID { get; set; }
    }
}
