/*
 * Provides serializable channel settings that wrap one DorraTroEventReceivingSettings built for
 * the Sites object type. The backing field starts as an empty instance, so a new channel holds
 * null only if a caller assigns it. The private constructor forces every instance to be created
 * through CreateEmpty.
 */
using JetBrains.Annotations;
using System;

namespace DorraTro.Settings.ChannelSettings
{
    [Serializable]
    [EventTypeMarker]
    public class DorraTroChannelSettings
    {
        private DorraTroEventReceivingSettings _eventReceivingSettings = DorraTroEventReceivingSettings.CreateEmpty();

        [UsedImplicitly]
        public DorraTroEventReceivingSettings EventReceivingSettings
        {
            get => _eventReceivingSettings;
            set => _eventReceivingSettings = value;
        }
    }

    [Serializable]
    [EventTypeMarker]
    public class DorraTroEventReceivingSettings : ExternalSystems.Common.Events.EventReceivingSettings
    {
        private DorraTroEventReceivingSettings() : base(ExternalSystems.Common.ExternalSystemObjectTypes.Sites)
        {
        }

        public static DorraTroEventReceivingSettings CreateEmpty()
        {
            return new DorraTroEventReceivingSettings();
        }
    }
}
