using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;

namespace ServerCore
{
    /// <summary>An object that logs through its own logger with its own line prefix.</summary>
    public interface ILoggable
    {
        Logger LoggerInstance { get; }

        string GetFormattedLogStr(string info);
    }
}
