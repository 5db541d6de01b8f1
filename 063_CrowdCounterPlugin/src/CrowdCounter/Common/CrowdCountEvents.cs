/*
 * Defines the three events the crowd counter raises and the data they carry, all under the same
 * event source: an alert event that names a zone and its count, a plain count event, and a
 * visualisation event holding one CrowdCountZoneData entry per zone. Each constructor only stores
 * the comment, and the raising code fills the public fields afterwards. The settings code treats
 * the enum's first value, Nothing, as unset and turns it into Crowd after deserialization.
 */
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace CrowdCounter.Common
{
    [Serializable]
    [PluginComponent]
    [Guid("43B38E36-DC99-41B7-98F2-1E4FFC7CE912")]
    [EventLocalizedName("Plugins.CrowdCounter.CrowdCountAlertEventName")]
    [EventTreePath("EventTree.Analysers")]
    [EventSaveable(EventSaveMode.ArchiveAlarm, "Crowd", EventGenerationFrequency.OnceInPeriod)]
    [DistributeEventOnArchiveServer(true, false)]
    [EventSource("65051ABD-6493-4078-A187-628A1E04FCEF")]
    [EventIsUsedInOnvif("tns1:VideoAnalytics/nn:ObjectTracker/SceneTooCrowded")]
    [EventIsUsedInHttpApiAttribute]
    
    public class CrowdCountAlertEvent : RawEvent
    {
        public CrowdCountAlertEvent(string comment)
        {
            Comment = comment;
        }

        [EventFieldIsUsedInOnvif]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("Plugins.CrowdCounter.ZoneNameParamName")]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        public string ZoneName;

        [EventFieldIsUsedInOnvif]
        [EventFieldIsUsedInHttpApiAttribute]
        [EventFieldLocalizedName("Plugins.CrowdCounter.ZoneCntParamName")]
        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        public int ZoneCnt;

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            // Appends the zone name in quotes to the localized description, so a zone named Zone 0
            // gives the description text followed by : "Zone 0", and a null ZoneName leaves the
            // quotes empty.
            return new TextCollection(CrowdCounterPlugin.CrowdCounterStrings.CrowdCountAlertDescription() + ": \"" + ZoneName + "\"");
        }
    }

    [Serializable]
    [PluginComponent]
    [Guid("2B549FEB-E42C-4B51-822D-66A8872ED193")]
    [EventLocalizedName("Plugins.CrowdCounter.CrowdCountEventName")]
    [EventSource("65051ABD-6493-4078-A187-628A1E04FCEF")]
    [EventSaveable(EventSaveMode.ArchiveEvent, "Crowd", EventGenerationFrequency.OnceInPeriod)]
    [DistributeEventOnArchiveServer(true, false)]
    [EventNotUseInScenarios]
    public class CrowdCountEvent : RawEvent
    {
        public CrowdCountEvent(string comment)
        {
            Comment = comment;
        }
    }

    [Serializable]
    [PluginComponent]
    [Guid("B706BFE3-AB9E-4082-AB88-92DF8B1A772D")]
    [EventLocalizedName("Plugins.CrowdCounter.CrowdCountCalmEventName")]
    [EventSource("65051ABD-6493-4078-A187-628A1E04FCEF")]
    [EventNotUseInScenarios]
    [DistributeEventOnArchiveServer(true, false)]
    public class CrowdCountVisEvent : RawEvent
    {
        public CrowdCountVisEvent(string comment)
        {
            Comment = comment;
            // Starting with an empty list lets callers add zone entries without a null check.
            Data = new List<CrowdCountZoneData>();
        }

        public List<CrowdCountZoneData> Data;
    }

    /// <summary>
    /// This is a value type, so an element read from Data is a copy, and changing it has no effect
    /// on the list until it is stored back by index.
    /// </summary>
    [Serializable]
    [PluginComponent]
    public struct CrowdCountZoneData
    {
        public Rect ZoneRect;
        public int Cnt;
        public int MaxCnt;
        public int MedCnt;
        public string Name;
    }

    [Serializable]
    [PluginComponent]
    public enum CrowdCounterMode
    {
        Nothing,
        Crowd,
        Queue,
        Precise,
    }
}
