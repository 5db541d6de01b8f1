/*
 * Per-channel settings for the plugin, holding the event-receiving options. The object starts
 * non-null, but the setter accepts any value, including null.
 */
using System;
using PluginContracts;

namespace Lanviza.Settings.ChannelSpecificSettings
{
    [Serializable]
    [Configurable]
    public class LanvizaChannelSpecificSettings
    {
        /// <summary>
        /// Settings responsible for events receiving and filtering
        /// </summary>
        public LanvizaEventReceivingSettings EventReceivingSettings
        {
            get => _eventReceivingSettings; 
            set => _eventReceivingSettings = value;
        }

        private LanvizaEventReceivingSettings _eventReceivingSettings = new LanvizaEventReceivingSettings();
    }
}
