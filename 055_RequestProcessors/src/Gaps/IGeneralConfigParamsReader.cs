using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public interface IGeneralConfigParamsReader
    {
        bool ConfigExists { get; set; }
        bool TimeStamp { get; set; }
        Guid Id { get; set; }
        Guid RevId { get; set; }
        string Name { get; set; }
    }
}
