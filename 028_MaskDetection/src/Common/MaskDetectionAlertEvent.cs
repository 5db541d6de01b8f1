/*
 * Violation event that carries the rectangle of a detected region and describes itself with a
 * localized violation title.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using LocalizedTexts.Plugins;
using Rect = System.Windows.Rect;

namespace MaskDetection.Common
{
    /// <summary>
    /// Its EventSource id is the same one MaskDetectionVisualizationEvent uses, so both events
    /// share one source.
    /// </summary>
    [ModuleMarker]
    [EventTreePath("EventTree.Analysers")]
    [EventLocalizedName("Plugins.MaskDetection.ViolationTitle")]
    [EventIsUsedInHttpApi]
    [DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
    [Guid("657129CA-CA95-4C20-8869-40E8FC910F50")]
    [Serializable]
    [EventSaveable(EventSaveMode.AlwaysBeforeStopAndAfterEnd, "MaskDetection", EventGenerationFrequency.ManyTimesAtSec)]
    [EventSource("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")]
    public sealed class MaskDetectionAlertEvent : RectContainingEvent
    {
        /// <summary>
        /// The rectangle goes into the inherited Rect property; the event keeps no other state.
        /// </summary>
        public MaskDetectionAlertEvent(Rect rect)
        {
            Rect = rect;
        }

        /// <summary>
        /// Ignores both the converter and the rectangle, so every instance gives the same one-entry
        /// description.
        /// </summary>
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(LocalizationStrings.ViolationTitle());
        }
    }
}
