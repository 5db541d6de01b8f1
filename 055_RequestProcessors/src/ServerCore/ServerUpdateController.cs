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
using Gardalor.ServerUpdate;

namespace ServerCore
{
    /// <summary>
    /// The server's updater as the update requests drive it: its state, where a pushed package goes,
    /// and installing or rolling back (the host's updater carries them out).
    /// </summary>
    public interface ServerUpdateController
    {
        ServerUpdateStates GetState();
        void SetState(ServerUpdateStates state);
        string GetPackageDirectoryPath();
        ServerUpdateInfo GetServerUpdateInfo();
        void RunUpdate();
        void RunRevert();
    }

    /// <summary>Reads the server's update state.</summary>
    public interface ServerUpdateInfoReader
    {
        ServerUpdateInfo GetServerUpdateInfo();
    }
}
