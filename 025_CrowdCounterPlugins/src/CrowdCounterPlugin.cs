/*
 * Video analyst that periodically counts people in the configured zones and reports the counts.
 * Initialise builds the perspective mapper, zone list, mode and per-zone alert timestamps from
 * stored settings, or from defaults. ProcessFrame lets a frame through at most once every 3
 * seconds, and CountPeople then averages the counts of the enabled methods. That total is fed into
 * the calibration of disabled methods. It then raises a count event, throttled per-zone over-limit
 * alerts and an occasional visualisation event, and logs any error instead of throwing it.
 */
using System;
using System.Collections.Generic;

using CrowdCounter.Common;

namespace CrowdCounterPlugins
{
    [x4EDJKZEnDsk6MU2wyLF.DoNotObfuscateAttribute()]
    [PluginContracts.ChannelAnalystAttribute()]
    [PluginContracts.AnalystNameKeyAttribute("Plugins.CrowdCounter.CrowdCounterPluginName")]
    [System.Runtime.InteropServices.Guid("65051ABD-6493-4078-A187-628A1E04FCEF")]
    public class CrowdCounterPlugin : PluginContracts.VideoAnalyst
    {
        private PluginTools.PerspectiveMapper perspectiveMapper;
        private List<DetectZoneDef> detectionZones;
        private CrowdCounterMode mode;
        private CrowdCounterSettings settings;
        private List<CrowdCountMethod> countMethods;
        private DateTime lastProcessTime;
        private readonly DirectCountMethod directMethod = new DirectCountMethod();
        private readonly CalibratingCountMethod calibratingMethod = new CalibratingCountMethod();
        private readonly TimeSpan alertInterval = new TimeSpan(0, 0, 0, 10);
        private readonly TimeSpan visualisationInterval = new TimeSpan(0, 0, 0, 1);
        private int processedCount;
        /// <summary>
        /// One timestamp per entry in settings.DetectionAreas, in the same order as detectionZones,
        /// which is copied from that list.
        /// </summary>
        private DateTime[] lastAlertTimes;
        private DateTime lastVisualisationTime;

        // sets up properties on initial load
        public override void Initialise(Guid id, PluginContracts.AnalystHost host, PluginContracts.AnalystInitialisation initialisation)
        {
            // e.g. sets up either our saved properties or some defaults
            CrowdCounterSettings settings = initialisation.StoredSettings.Settings as CrowdCounterSettings ?? CrowdCounterSettings.DefaultSettings();
            // Same object as settings, so the perspective assigned here is what the mapper reads
            // below.
            CrowdCounterSettings trSettings = settings;
            Gardalor.Analysis.BasePerspectiveInitialiseSettings initialiseSettings = initialisation.Perspective.Settings;
            trSettings.PerspectiveSettings = (initialiseSettings != null ? Gardalor.Common.PerspectiveSettingsExtensions.ToPerspectiveSettings(initialiseSettings) : null);

            perspectiveMapper = new PluginTools.PerspectiveMapper(settings.PerspectiveSettings);
            detectionZones = new List<DetectZoneDef>(settings.DetectionAreas);
            mode = settings.Mode;
            this.settings = settings;
            lastProcessTime = DateTime.Now;

            // MinValue entries ensure that the first alert check for each zone is not throttled.
            lastAlertTimes = new DateTime[this.settings.DetectionAreas.Count];
            for (int i = 0; i < this.settings.DetectionAreas.Count; ++i)
            {
                lastAlertTimes[i] = DateTime.MinValue;
            }

            lastVisualisationTime = DateTime.MinValue;

            // Direct is listed first and is enabled from the start, so at first only its counts
            // are averaged and used to calibrate the other method.
            countMethods = new List<CrowdCountMethod> { directMethod, calibratingMethod };

        }

        // called frequently, for each time we've been given a frame
        public override void ProcessFrame(PluginContracts.ImageFrame frame, PluginContracts.FrameProcessor processor, PluginContracts.AnalystOutput output)
        {
            if (processor == null)
            {
                return;
            }

            DateTime now = DateTime.Now;

            // lastProcessTime changes only when counting runs, so frames keep being skipped until
            // 3 seconds have passed; the first count comes at least 3 seconds after Initialise.
            if ((now - lastProcessTime).TotalSeconds < 3)
            {
                return;
            }
            lastProcessTime = now;
            CountPeople(frame, processor, output);
        }

        private void CountPeople(PluginContracts.ImageFrame frame, PluginContracts.FrameProcessor processor, PluginContracts.AnalystOutput output)
        {
            try
            {
                List<int[]> cntsList = new List<int[]>(countMethods.Count);
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                string logString = ""; // для анализа работы детектора
                foreach (CrowdCountMethod counter in countMethods)
                {
                    // Prepare runs for every method, enabled or not.
                    counter.Prepare(frame, processor, detectionZones, perspectiveMapper);
                    if (counter.IsEnabled())
                    {
                        // Locking the method instance keeps its CountZones and Calibrate calls
                        // from overlapping with another call on the same instance.
                        lock (counter)
                            cntsList.Add(counter.CountZones(frame, processor, detectionZones, perspectiveMapper, mode, settings));
                        logString += "+";
                    }
                    else
                    {
                        logString += "-";
                    }
                }
                // Combines the per-method arrays into one count per zone.
                int[] cnts = RobustAverager.Average(cntsList, detectionZones.Count);
                int totalCnt = 0;
                foreach (int cnt in cnts)
                {
                    totalCnt += cnt;
                }

                foreach (CrowdCountMethod counter in countMethods)
                {
                    // processedCount starts at 0, so a disabled method with interval 3 is
                    // calibrated on the first counted frame and then on the 4th, 7th and so on.
                    if (!counter.IsEnabled() && processedCount % counter.GetInterval() == 0)
                    {
                        lock (counter)
                            counter.Calibrate(frame, processor, detectionZones, perspectiveMapper, totalCnt, mode);
                    }
                }
                sw.Reset();

                string cntsString = "";
                for (int i = 0; i < detectionZones.Count; ++i)
                {
                    // Produces text such as "0:5;1:12;".
                    cntsString += i + ":";
                    cntsString += cnts[i] + ";";
                }

                CrowdCountEvent evt = new CrowdCountEvent(cntsString);
                RaiseAnalystEvent.Invoke(evt);
                for (int i = 0; i < cnts.Length; i++)
                {
                    // The timestamp is updated even when the count is under the limit, so each
                    // zone is checked at most once every 10 seconds.
                    if (DateTime.Now.Subtract(lastAlertTimes[i]) < alertInterval)
                    {
                        continue;
                    }
                    lastAlertTimes[i] = DateTime.Now;

                    int cnt = cnts[i];
                    var zone = settings.DetectionAreas[i];
                    // Only counts strictly above CntMax raise an alert.
                    if (cnt > settings.DetectionAreas[i].CntMax)
                    {
                        CrowdCountAlertEvent alert = new CrowdCountAlertEvent(LocalizedTexts.Plugins.CrowdCounterStrings.AlertMessage())
                        {
                            ZoneName = zone.Name,
                            ZoneCnt = cnt
                        };
                        RaiseAnalystEvent.Invoke(alert, true);
                    }
                }

                 // Fires when strictly more than one second has passed; MinValue makes the first
                 // check pass.
                 if (DateTime.Now.Subtract(lastVisualisationTime) > visualisationInterval)
                {
                    lastVisualisationTime = DateTime.Now;
                    CrowdCountVisEvent evt3 = new CrowdCountVisEvent("");
                    for (int i = 0; i < cnts.Length; ++i)
                    {
                        CrowdCountZoneData zoneData = new CrowdCountZoneData
                        {
                            Cnt = cnts[i],
                            ZoneRect = settings.DetectionAreas[i].Zone,
                            MaxCnt = settings.DetectionAreas[i].CntMax,
                            MedCnt = 0,
                            Name = settings.DetectionAreas[i].Name,
                        };
                        evt3.Data.Add(zoneData);
                    }
                    RaiseAnalystEvent.Invoke(evt3);
                }

                // Reached only when nothing above threw, so a failed frame does not advance the
                // calibration schedule.
                System.Threading.Interlocked.Increment(ref processedCount);
            }
            catch (Exception e)
            {
                // The log is optional; without it the exception is dropped silently.
                x4EDJKZEnDsk6MU2wyLF.PluginHostRegistry.GetLog()?.f9y57Vlv7Ml(e, "Error trying to process a frame");
            }
        }
        // called when your plugin is disposed, use this to clean up any unmanaged resources 
        // (stop background workers, free up memory, etc).
        public override void Dispose()
        {
        }

        public override PluginContracts.AnalystOutputConfiguration ConfigureOutput(Guid id, PluginContracts.AnalystOutputRequest request, PluginContracts.AnalystOutputConfiguration output)
        {
            // Returns the host's configuration unchanged.
            return output;
        }

    }
}
