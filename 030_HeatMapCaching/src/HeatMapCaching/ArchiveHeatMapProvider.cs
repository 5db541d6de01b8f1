/*
 * Builds one heat map per camera from archived heat-map dump events and normalizes them for
 * display. For each channel in the query criteria it pages through the archive and sums the byte
 * frames into one double field, dividing each frame by its period. It also records the largest
 * cell value seen across all cameras. A second pass then scales every field, either by that shared
 * peak or by its own frame count, depending on the normalization mode. Results are cached per
 * channel at construction and read back through GetActivity and GetCameraAvailability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.ActiveDirectory.Exceptions;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using HeatMaps.Common;
using LocalizedTexts;

namespace HeatMapCaching
{
    public class ArchiveHeatMapProvider : IActivitySource
    {
        /// <summary>
        /// The archive query filters on this id, which is taken from the event class's Type.GUID.
        /// </summary>
        public static readonly Guid HeatMapEventTypeId = typeof(HeatMapDbDumpEvent).GUID;

        /// <summary>
        /// Largest cell value seen over all cameras; it stays -1 until a camera with data is
        /// processed, and NormalizeByPeak reads -1 as "use the field's own maximum".
        /// </summary>
        private double _maxTime = -1;
        /// <summary>
        /// One entry per channel; the value is null when the channel produced no frames or
        /// normalized to nothing.
        /// </summary>
        private readonly Dictionary<Guid, MotionActivity<double>> _motionActivities = new Dictionary<Guid, MotionActivity<double>>();

        /// <summary>
        /// Loading overwrites ChannelId once per camera, so the caller's value is saved here and
        /// restored after loading, leaving the criteria as they were passed in.
        /// </summary>
        public ArchiveHeatMapProvider(Gardalor.Common.IArchiveService connectorTemplate, QueryCriteria controlSettings, NormMode mode)
        {
            var channelId = controlSettings.ChannelId;

            GetActivities(connectorTemplate, controlSettings, mode);

            controlSettings.ChannelId = channelId;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a channel that was not in Channels at construction, and
        /// may return null for a channel without data.
        /// </summary>
        public MotionActivity<double> GetActivity(QueryCriteria controlSettings)
        {
            return _motionActivities[controlSettings.ChannelId];

        }

        private void GetActivities(Gardalor.Common.IArchiveService connectorTemplate, QueryCriteria controlSettings, NormMode mode)
        {
            // вычисляем для всех камер тепловые карты.
            foreach (Guid cameraId in controlSettings.Channels)
            {
                // GetMotionActivity reads the channel from the shared criteria object, so it must
                // be set before that call.
                controlSettings.ChannelId = cameraId;
                var hmap = GetMotionActivity(connectorTemplate, controlSettings, mode);
                var activity = GetCommonMotionActivity(hmap);

                // Add throws if Channels lists the same id twice.
                _motionActivities.Add(cameraId, activity);

                // A null activity reports -1, so a camera without data never raises the shared
                // peak.
                var currentMax = GetPeakValue(activity);
                if (_maxTime < currentMax)
                    _maxTime = currentMax;
            }

            // нормируем тепловые карты и запоминаем их.
            foreach (Guid cameraId in controlSettings.Channels)
            {

                var activity = _motionActivities[cameraId];
                // Any other mode leaves the summed field as it is.
                switch (mode)
                {
                    case NormMode.Coord:
                        // Dividing every camera by the same peak makes colours comparable between
                        // cameras; for example, peaks of 50 and 20 leave the second camera with a
                        // maximum of 0.4.
                        _motionActivities[cameraId] = NormalizeByPeak(activity, _maxTime);
                        break;
                    case NormMode.Time:
                        // Period holds the number of frames summed, so this gives the mean value
                        // per frame.
                        _motionActivities[cameraId] = NormalizeByPeriod(activity);
                        break;
                }

            }
        }

        /// <summary>
        /// Errors other than WrongSearchParamsException are logged, and whatever was collected so
        /// far is returned, so a failed query can yield a partial or empty list.
        /// </summary>
        private List<MotionActivity<byte>> GetMotionActivity(Gardalor.Common.IArchiveService connectorTemplate, QueryCriteria controlSettings, NormMode mode)
        {

            var eventsList = new List<MotionActivity<byte>>();
            try
            {
                var persistObject = connectorTemplate;
                DateTime? startTime = new DateTime?(controlSettings.StartTime);
                DateTime? endTime = new DateTime?(controlSettings.EndTime);
                var settingsList = new List<Guid> { controlSettings.ChannelId };
                var options = controlSettings.BuildQueryOptions();
                bool isEnd = false;

                while (!isEnd)
                {

                    // Each request covers this one channel from startTime to endTime; the 600 here
                    // must match the full-batch check below.
                    var eventsResult = persistObject.FindSpecialEvents(new Gardalor.Common.FindSpecialEventsRequest(SelectedItemsStrict<Guid>.CreateStrictSelective(settingsList),
                        HeatMapEventTypeId, SelectedItems<EventCategories>.CreateAll(), startTime, endTime, true, 0, 600, null, options, true, null));
                    if (eventsResult != null && eventsResult.Events != null)
                    {

                        foreach (var eventRsult in eventsResult.Events)
                        {
                            var heatMapDbDumpEvent = (HeatMapDbDumpEvent)eventRsult.RawEvent;
                            // Events without a serialized field are skipped and do not count
                            // toward the later frame count.
                            if (heatMapDbDumpEvent.SerializedAggregator != null)
                            {
                                var motionActivity = new MotionActivity<byte>
                                {
                                    Field = heatMapDbDumpEvent.SerializedAggregator,
                                    Height = heatMapDbDumpEvent.Height,
                                    Width = heatMapDbDumpEvent.Width
                                };
                                // Time mode needs a per-frame period from Comment; a single
                                // missing value aborts the whole build with a user-facing warning.
                                if (mode == NormMode.Time && heatMapDbDumpEvent.Comment == null)
                                {
                                    throw new WrongSearchParamsException(LocalizedStrings.ReportStrings.WarnMessageToUser());
                                }

                                // In other modes a null Comment gives 0 from Convert.ToInt32,
                                // which the aggregation later treats as 1.
                                motionActivity.Period = Convert.ToInt32(heatMapDbDumpEvent.Comment);
                                eventsList.Add(motionActivity);
                            }
                        }

                        // A batch of exactly 600 events means more may remain; for example, 1300
                        // events arrive as 600, 600 and 100, and exactly 1200 events end on an
                        // empty third batch.
                        isEnd = eventsResult.Events.Count() != 600;
                        if (!isEnd)
                        {
                            // The next page starts 1 ms after the last event, so that event is not
                            // fetched again.
                            startTime = eventsResult.Events.Last().RawEvent.EventTime + TimeSpan.FromMilliseconds(1);
                        }
                    }
                    else
                    {
                        isEnd = true;
                    }
                }
            }
            catch (WrongSearchParamsException)
            {
                // Rethrown so that the general handler below does not log and swallow it.
                throw;
            }
            catch (Exception e)
            {
                ReportContext.GetLogger()?.GardalorError(e, "");
            }

            return eventsList;
        }


        /// <summary>
        /// Returns null for an empty list, which GetCameraAvailability reports as unavailable.
        /// </summary>
        private MotionActivity<double> GetCommonMotionActivity(List<MotionActivity<byte>> eventsList)
        {
            if (eventsList.Count == 0)
            {
                return null;
            }
            // The first frame fixes the grid size; frames of any other size are skipped.
            var width = eventsList[0].Width;
            var height = eventsList[0].Height;

            var totalActivity = new double[width * height];

            var validChannelsCount = 0;

            foreach (var motionActivity in eventsList)
            {
                if (motionActivity != null && motionActivity.Width == width && motionActivity.Height == height)
                {
                    var period = motionActivity.Period;
                    // A zero period is treated as 1 so that the division below stays finite.
                    if (period == 0) period = 1;
                    for (var row = 0; row < height; ++row)
                    {
                        for (var column = 0; column < width; ++column)
                        {
                            // Each cell adds its byte value divided by the frame's period; for
                            // example, 120 with period 4 adds 30.
                            totalActivity[row * width + column] +=
                                ((double)motionActivity.Field[row * width + column]) / period;
                        }
                    }
                    validChannelsCount++;
                }
            }

            // Period now holds the count of frames summed, which NormalizeByPeriod divides by.
            return new MotionActivity<double>
            {
                Field = totalActivity,
                Height = height,
                Width = width,
                Period = validChannelsCount
            };
        }

        /// <summary>
        /// Returns -1 for a missing activity; otherwise the largest cell.
        /// </summary>
        public static double GetPeakValue(MotionActivity<double> motionActivity)
        {
            if (motionActivity == null)
                return -1;
            return motionActivity.Field.Max();
        }

        /// <param name="motionActivity">Валидное поле, должно существовать</param>
        /// <param name="maxTime">Время "для прогресс бара" либо -1(если хочется максимум времени) </param>
        public static MotionActivity<double> NormalizeByPeak(MotionActivity<double> motionActivity, double maxTime)
        {
            if (motionActivity == null) return null;
            var w = motionActivity.Width;
            var h = motionActivity.Height;
            // A maxTime of -1 (within 0.001) means this field's own maximum is used instead.
            maxTime = Math.Abs(maxTime + 1.0) < 0.001
                ? motionActivity.Field.Max()
                : maxTime;
            // A peak below 0.001, such as an all-zero field, returns null instead of dividing, so
            // the camera counts as having no data.
            if (maxTime < 0.001) return null;
            for (var row = 0; row < h; row++)
            {
                for (var column = 0; column < w; column++)
                {
                    // Scales in place and returns the same instance; with a peak of 50, a cell of
                    // 25 becomes 0.5.
                    motionActivity.Field[row * w + column] /= maxTime;
                }
            }
            return motionActivity;
        }

        public static MotionActivity<double> NormalizeByPeriod(MotionActivity<double> motionActivity)
        {
            if (motionActivity == null)
                return null;
            var w = motionActivity.Width;
            var h = motionActivity.Height;
            // Multiplies in place by the reciprocal; a Period of 3 scales each cell by one third.
            var period = 1.0 / motionActivity.Period;

            for (var row = 0; row < h; row++)
            {
                for (var column = 0; column < w; column++)
                {
                    motionActivity.Field[row * w + column] *= period;
                }
            }
            return motionActivity;
        }

        /// <summary>
        /// True for each channel whose field survived loading and normalization.
        /// </summary>
        public Dictionary<Guid, bool> GetCameraAvailability()
        {
            return _motionActivities
                .ToDictionary(motionActivity => motionActivity.Key,
                    motionActivity => motionActivity.Value != null);
        }
    }
}
