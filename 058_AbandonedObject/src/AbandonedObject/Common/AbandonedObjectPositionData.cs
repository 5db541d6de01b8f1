/*
 * Describes one detected object inside a zone: its rectangle, fixed object and zone ids, lifecycle
 * state and first-seen time, plus the enums for that state, for detector sensitivity and for
 * background update method.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PluginContracts;

namespace AbandonedObject.Common
{
    [Serializable]
    [PluginType]
    public class AbandonedObjectPositionData
    {
        /// <summary>
        /// Object id and zone id are fixed once built; only Position, State and AppearanceTime can
        /// change afterwards.
        /// </summary>
        private readonly Guid _id;
        private readonly Guid _zoneId;

        private AbandonedObjectState _state;
        
        private DateTime _appearanceTime;

        public Rect Position { get; set; }

        public Guid Id => _id;

        public Guid ZoneId => _zoneId;

        public AbandonedObjectState State
        {
            get => _state;
            set => _state = value;
        }

        public DateTime AppearanceTime
        {
            get => _appearanceTime;
            set => _appearanceTime = value;
        }

        /// <summary>
        /// State is not set here, so a new instance starts at Deleting, the enum's first member
        /// with value 0.
        /// </summary>
        public AbandonedObjectPositionData(Rect pos, Guid id, Guid zone, DateTime appTime)
        {
            Position = pos;
            _id = id;
            _zoneId = zone;
            _appearanceTime = appTime;
        }
    }

    public enum AbandonedObjectState
    {
        Deleting,
        Checking,
        Warning,
        Alert
    }

    public enum DetectionSensitivity
    {
        /// <summary>
        /// Each Description holds a localization key for the display text, not the text itself.
        /// </summary>
        [Description("Plugins.AbandonedObject.SensitivityMin")]
        Minimum,

        [Description("Plugins.AbandonedObject.SensitivityLow")]
        Low,

        [Description("Plugins.AbandonedObject.SensitivityMedium")]
        Medium,

        [Description("Plugins.AbandonedObject.SensitivityHigh")]
        High,

        [Description("Plugins.AbandonedObject.SensitivityMax")]
        Maximum
    }
    
    public enum BackgroundUpdateMethod
    {
        Dependent,
        Independent
    }
}
