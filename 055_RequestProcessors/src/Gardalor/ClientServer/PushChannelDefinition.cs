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
    public class PushChannelDefinition
    {
        public Guid ChannelId { get; set; }
        public string ChannelName { get; set; }
        public bool UseAlternativeStream { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public Guid DevTypeId { get; set; }
        public object PushDeviceChannel { get; set; }
        public object MainStreamFormat { get; set; }
        public object AltStreamFormat { get; set; }
        public object SecondAltStreamFormat { get; set; }
        public object ThirdAltStreamFormat { get; set; }
    }
}
