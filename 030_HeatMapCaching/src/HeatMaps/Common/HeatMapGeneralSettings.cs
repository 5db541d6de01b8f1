/*
 * Holds the save period and folder for heat map data; the default constructor picks an hourly
 * period and a Logs_HeatMapsData folder under a path from ReportContext.DataPaths, and the other
 * copies both values.
 */
using System;
using Gardalor.Analysis.TrackerNS;
using PluginContracts;
using System.IO;
using HeatMapCaching;

namespace HeatMaps.Common
{
    [Serializable]
    [PluginComponent]
    public class HeatMapGeneralSettings
    {
        public PeopleCountingReportPeriodDuration SaveHMDataUnloadPeriod { get; set; }
        public string PathToSavedHMData { get; set; }


        public HeatMapGeneralSettings()
        {
            SaveHMDataUnloadPeriod = PeopleCountingReportPeriodDuration.Hour;
            // Throws NullReferenceException if ReportContext.Initialize has not yet set DataPaths.
            PathToSavedHMData = Path.Combine(ReportContext.DataPaths.sLV5grjvQ1l(), "Logs_HeatMapsData");
        }

        public HeatMapGeneralSettings(HeatMapGeneralSettings generalSettings)
        {
            SaveHMDataUnloadPeriod = generalSettings.SaveHMDataUnloadPeriod;
            PathToSavedHMData = generalSettings.PathToSavedHMData;
        }
    }
}
