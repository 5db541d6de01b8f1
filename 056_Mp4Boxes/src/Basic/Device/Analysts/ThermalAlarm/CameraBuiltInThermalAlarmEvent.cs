/*
 * Thermal alarm event that carries a measured temperature and the alarm zone. The zone arrives as
 * a System.Windows.Rect and is flattened into four double fields, each marked for the HTTP API and
 * saving. Only the temperature has a localized field name and passes true as the third saving
 * argument; the zone fields pass false. GetDescription always reports high temperature and adds
 * the actual value only when it is positive.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using EventInfrastructure;
using Mp4Boxes;

namespace Basic.Device.Analysts.ThermalAlarm
{
    [Serializable]
    [EventIsUsedInHttpApi]
    [EventRegistration]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.ThermalAlarmEvent")]
    [EventSaveable(EventSaveMode.SaveOmitSimilarForward, "camerathermalalarm", EventGenerationFrequency.MediumRateEnergetic)]
    [EventTreePath(new[] { @"EventTree.Device", "EventTree.Signals" })]
    [Guid("CB5E718F-7B57-4F36-8D9D-E7239C5269C3")]
    public class CameraBuiltInThermalAlarmEvent : RawEvent
    {
        public CameraBuiltInThermalAlarmEvent(double temperature, Rect rect)
        {
            this.Temperature = temperature;
            // Only Left, Top, Width and Height are kept. Right and Bottom can be recomputed as
            // Left+Width and Top+Height.
            this.AlarmZoneLeft = rect.Left;
            this.AlarmZoneTop = rect.Top;
            this.AlarmZoneWidth = rect.Width;
            this.AlarmZoneHeight = rect.Height;
        }

        [EventFieldIsUsedInHttpApi]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.ActualTemperature")]
        public readonly double Temperature;

        [EventFieldIsUsedInHttpApi]
        [EventFieldSaveableOrScenariesUsable(1, false, false)]
        public readonly double AlarmZoneLeft;

        [EventFieldIsUsedInHttpApi]
        [EventFieldSaveableOrScenariesUsable(2, false, false)]
        public readonly double AlarmZoneTop;

        [EventFieldSaveableOrScenariesUsable(3, false, false)]
        [EventFieldIsUsedInHttpApi]
        public readonly double AlarmZoneWidth;

        [EventFieldSaveableOrScenariesUsable(4, false, false)]
        [EventFieldIsUsedInHttpApi]
        public readonly double AlarmZoneHeight;

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var highTemperatureText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.HighTemperatureDetected");

            // A temperature below double.Epsilon, meaning zero or negative, gets only the headline
            // text with no number.
            if (this.Temperature < double.Epsilon)
                return new Gardalor.Common.TextCollection(cameraAnalystNameText + ". " + highTemperatureText);

            var actualTemperatureText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.ActualTemperature");
            // N1 gives one decimal place with culture-specific separators. For example, 41.27
            // becomes "<high text>. <actual text> 41.3°".
            var temperatureDetails = string.Format("{0}. {1} {2:N1}°", highTemperatureText, actualTemperatureText, this.Temperature);

            return new Gardalor.Common.TextCollection(cameraAnalystNameText + ". " + temperatureDetails);
        }
    }
}
