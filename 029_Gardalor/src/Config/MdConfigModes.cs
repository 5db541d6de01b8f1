using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
namespace Logging
{
    /// <summary>How a channel's motion detector is set up: one zone for the whole picture, or custom zones.</summary>
    public enum MdConfigModes
    {
        OneZone,
        Custom
    }
}
