using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;

namespace Logging
{
    /// <summary>
    /// Marks a class as meant for one build mode only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class BuildModeAttribute : Attribute
    {
        public enum Mode
        {
            RELEASE,
            DEBUG,
            PROGRAMMING
        }

        public BuildModeAttribute(Mode mode)
        {
            BuildMode = mode;
        }

        public Mode BuildMode { get; }
    }
}
