using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Linq;

namespace ServerCore
{
    /// <summary>How the server's update is installed: the arguments the updater starts the server with again, the package's file type.</summary>
    public class UpdateSettings
    {
        public string GetCommandLineArguments() => string.Join(" ", Environment.GetCommandLineArgs().Skip(1));
        public string GetPackageExtension() => "zip";
    }
}
