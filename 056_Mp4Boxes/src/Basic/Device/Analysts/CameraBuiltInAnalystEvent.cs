/*
 * Abstract base for camera built-in analyst events. Its description is the localized analyst name,
 * a period and a space, then the text that each subclass returns from
 * GetLocalizedSpecificDescription.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using EventInfrastructure;
using Mp4Boxes;

namespace Basic.Device.Analysts
{
    [Serializable]
    [EventRegistration]
    public abstract class CameraBuiltInAnalystEvent : RawEvent
    {
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            string specialEventDescription = GetLocalizedSpecificDescription();
                    
            return new Gardalor.Common.TextCollection(cameraAnalystNameText + ". " + specialEventDescription);
        }

        /// <summary>
        /// Subclasses return text that is already localized, and it is appended unchanged after the
        /// prefix.
        /// </summary>
        protected abstract string GetLocalizedSpecificDescription();

    }



}
