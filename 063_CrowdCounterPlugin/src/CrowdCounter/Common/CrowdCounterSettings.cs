/*
 * Holds the crowd counter's configuration: named detection zones with count limits, perspective
 * settings, totals, a mode and a human-size rectangle. Settings come from DefaultSettings, from
 * the copy constructor, or from binary deserialization, where the OnDeserialized hooks fill in
 * fields that older data lacks. The copy constructor guarantees at least one zone, and
 * deserialization guarantees a mode other than Nothing and a non-empty HumanRect.
 */
using Gardalor.Analysis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.Serialization;

namespace CrowdCounter.Common
{
    [PluginComponent]
    [Serializable]
    public class DetectZoneDef
    {
        public DetectZoneDef()
        {
            name = "";
            zone = Rect.Empty;
        }

        /// <summary>
        /// Optional fields arrive as 0 when the stored data predates them, so 0 becomes 50 for
        /// cntMed and 100 for cntMax; a value that was really stored as 0 is replaced as well.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            if (cntMed == 0)
                cntMed = 50;

            if (cntMax == 0)
            {
                cntMax = 100;
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;             
            }
        }

        public Rect Zone
        {
            get { return zone; }
            set
            {
                zone = value;
            }
        }

        public int CntMax
        {
            get { return cntMax; }
            set
            {          
                cntMax = value;
            }
        }

        private string name;
        private Rect zone;

        [OptionalField]
        private int cntMed;
        [OptionalField]
        private int cntMax;
    }

    [PluginComponent]
    [Serializable]
    public class CrowdCounterSettings
    {
        public CrowdCounterSettings()
        {

        }

        public CrowdCounterSettings(CrowdCounterSettings oldSettings)
        {
            // A null source falls back to the defaults, so the copy still gets a full
            // configuration.
            if(oldSettings == null)
                oldSettings = DefaultSettings();

            PerspectiveSettings = oldSettings.PerspectiveSettings;

            if (oldSettings.DetectionAreas == null || oldSettings.DetectionAreas.Count == 0)
            {
                DetectionAreas = DefaultDetectionArea();
            }
            else
            {
                // The list is new, but the DetectZoneDef objects are shared with the source, so
                // editing a zone through either settings object changes both.
                DetectionAreas = new List<DetectZoneDef>(oldSettings.DetectionAreas);
            }
            
            CntMaxTotal = oldSettings.CntMaxTotal;
            CntMedTotal = oldSettings.CntMedTotal;
            Mode = oldSettings.Mode;
            HumanRect = oldSettings.HumanRect;
        }

        public PerspectiveSettings PerspectiveSettings;
        /// <summary>
        /// This runs for every constructed instance, so even the empty constructor yields one
        /// full-frame zone.
        /// </summary>
        public List<DetectZoneDef> DetectionAreas = DefaultDetectionArea();
        public int CntMaxTotal;
        public int CntMedTotal;

        [OptionalField]
        public CrowdCounterMode Mode;

        [OptionalField]
        public Rect HumanRect;

        public static CrowdCounterSettings DefaultSettings()
        {
            return new CrowdCounterSettings()
            {
                PerspectiveSettings = new PerspectiveSettings(),
                DetectionAreas = DefaultDetectionArea(),
                Mode = CrowdCounterMode.Crowd,
                HumanRect = new Rect(0.45, 0.45, 0.1, 0.1)
            };
        }

        private static List<DetectZoneDef> DefaultDetectionArea()
        {
            var zone = new DetectZoneDef()
            {
                Zone = new Rect(0, 0, 1, 1),
                Name = CrowdCounterPlugin.CrowdCounterStrings.DefaultZoneName() + " 0",
                CntMax = 100
            };
            return new List<DetectZoneDef>() { zone };
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            if (Mode == CrowdCounterMode.Nothing)
                Mode = CrowdCounterMode.Crowd;

            // Rect.Empty and an all-zero default Rect both count as unset and get the default box,
            // which spans 0.45 to 0.55 on each axis, centred on 0.5.
            if (HumanRect == Rect.Empty || HumanRect == default(Rect))
                HumanRect = new Rect(0.45, 0.45, 0.1, 0.1);
        }
    }
}
