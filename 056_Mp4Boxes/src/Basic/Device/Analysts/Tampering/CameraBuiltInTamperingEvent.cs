/*
 * Camera tampering event that carries one TamperingType value, stored as an int field marked for
 * saving, scenarios and the HTTP API. GetDescription casts the stored int back to TamperingType,
 * localizes it and appends it after the localized built-in analyst name.
 */
using System;
using Basic.Device;
using Gardalor.RealTimeFrameProviding;
using EventInfrastructure;
using Mp4Boxes;
using System.Runtime.InteropServices;

namespace Basic.Device.Analysts.Tampering
{
    [Serializable]
    [Guid("CF02A622-6DB1-4763-B990-B40EC13DF5C8")]
    [EventRegistration]
    [EventTreePath(new[] { @"EventTree.Device", "EventTree.Signals" })]
    [EventSaveable(EventSaveMode.SaveOmitSimilarForward, "CameraTampering", EventGenerationFrequency.MediumRateEnergetic)]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraTamperingEvent")]
    [EventIsUsedInHttpApi]
    public class CameraBuiltInTamperingEvent : RawEvent
    {
        public CameraBuiltInTamperingEvent(TamperingType tamperingType)
        {
            // The enum is stored as its integer, and the field's EventEnumDescriptionForIntField
            // attribute names TamperingType as the type that gives it meaning.
            this.TamperingType = (int)tamperingType;
        }

        [EventEnumDescriptionForIntField(typeof(TamperingType))]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.TamperingType")]
        [EventFieldIsUsedInHttpApi]
        public readonly int TamperingType;

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            // Casting an int that matches no TamperingType member does not throw. The text
            // produced in that case depends on GetLocalizedDescription.
            var localTamperingType = ((TamperingType)this.TamperingType).GetLocalizedDescription();

            return new Gardalor.Common.TextCollection(cameraAnalystNameText + ". " + localTamperingType);
        }

    }



}
