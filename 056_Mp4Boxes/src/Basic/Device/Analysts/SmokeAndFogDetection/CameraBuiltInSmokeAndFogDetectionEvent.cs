/*
 * Camera fog detection event with no fields of its own. Its attributes place it under the device
 * and signal event tree and save it under the "CameraFogDetection" key. GetDescription joins the
 * localized analyst name and the localized fog-detected text with a period and a space.
 */
using System;
using Basic.Device;
using Gardalor.RealTimeFrameProviding;
using EventInfrastructure;
using Mp4Boxes;
using System.Runtime.InteropServices;

namespace Basic.Device.Analysts.SmokeAndFogDetection
    {
        [Serializable]
        [Guid("C75D7331-8ED2-4AEA-A2D5-2BF02B974BCE")]
        [EventRegistration]
        [EventTreePath(new[] { @"EventTree.Device", "EventTree.Signals" })]
        [EventSaveable(EventSaveMode.SaveOmitSimilarForward, "CameraFogDetection", EventGenerationFrequency.MediumRateEnergetic)]
        [EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraFogDetectionEvent")]
        [EventIsUsedInHttpApi]
        public class CameraBuiltInSmokeAndFogDetectionEvent : RawEvent
        {
            public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
            {
                var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
                var fogDetectedText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.FogDetected");


                // The text has no variable part, so every instance describes itself the same way.
                return new Gardalor.Common.TextCollection(cameraAnalystNameText + ". " + fogDetectedText);
            }
        }
}
