/*
 * Exports plate recognition events from the archive for a time window and set of channels,
 * handling one query option after another. RunExportAsync drives the export. For each option it
 * takes a single probe event, then pages through the archive 500 events at a time, moving a start
 * time and offset forward, and collects everything before sorting and passing each result to the
 * result callback. QueryEventsAsync turns archive events into export rows, filling in channel
 * name, direction text and, when a car record matches the plate, owner and car details. The
 * completion callback fires after the run whether it finished, was cancelled or threw.
 */
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using PlateRecognition.Common;
using Gardalor;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Events;

namespace PlateExport
{
    public class PlateExportJob
    {
        /// <summary>
        /// Source identifier sent with every archive request that QueryEventsAsync builds.
        /// </summary>
        public static readonly Guid ExportSourceId = Guid.Parse("C9D6D086-C965-4CF8-AEF6-85B3894E3A4A");

        private readonly Markers.ArchiveQueryClient archiveClient;
        private readonly Markers.PluginSettingsProvider settingsProvider;
        private readonly List<CarRecord> carRecords;
        private readonly SelectedItemsStrict<Guid> channelIds;
        private readonly DateTime? fromTime;
        private readonly DateTime? toTime;
        /// <summary>
        /// One full probe-and-paging pass is made for each entry, and the results of all entries
        /// are merged into one list.
        /// </summary>
        private readonly List<RawQueryOptions> queryOptions;
        private readonly Action<AutoVPRSExportResult> resultCallback;
        private readonly Action completedCallback;
        private readonly CancellationToken cancellationToken;

        /// <summary>
        /// Both constructors store the same state and differ only in the host type the settings
        /// provider comes from; the provider is fetched once here, not on each lookup.
        /// </summary>
        public PlateExportJob(Markers.ServiceHost host, Markers.ArchiveQueryClient client, List<CarRecord> cars, SelectedItemsStrict<Guid> channels, DateTime? from, DateTime? to, List<RawQueryOptions> options, Action<AutoVPRSExportResult> onResult, Action onCompleted, CancellationToken token)
        {
            this.settingsProvider = host.GetSettingsProvider();
            this.archiveClient = client;

            this.carRecords = cars;
            this.channelIds = channels;
            this.fromTime = from;
            this.toTime = to;
            this.resultCallback = onResult;
            this.queryOptions = options;
            this.completedCallback = onCompleted;
            this.cancellationToken = token;
        }
        public PlateExportJob(Markers.LegacyServiceHost host, Markers.ArchiveQueryClient client, List<CarRecord> cars, SelectedItemsStrict<Guid> channels, DateTime? from, DateTime? to, List<RawQueryOptions> options, Action<AutoVPRSExportResult> onResult, Action onCompleted, CancellationToken token)
        {
            this.settingsProvider = host.GetSettingsProvider();
            this.archiveClient = client;

            this.carRecords = cars;
            this.channelIds = channels;
            this.fromTime = from;
            this.toTime = to;
            this.resultCallback = onResult;
            this.queryOptions = options;
            this.completedCallback = onCompleted;
            this.cancellationToken = token;
        }

        /// <summary>
        /// Results are held back until every option has been paged, so nothing reaches
        /// resultCallback if the run is cancelled or throws; exceptions are logged and swallowed,
        /// and completedCallback runs in every case.
        /// </summary>
        public async System.Threading.Tasks.Task RunExportAsync()
        {
            try
            {
                List<AutoVPRSExportResult> results = new List<AutoVPRSExportResult>();

                foreach (RawQueryOptions rawQueryOption in this.queryOptions)
                {
                    // Each option restarts paging from the configured start time.
                    DateTime? from = this.fromTime;

                    // Probe for a single event at offset 0; it is added directly because the
                    // paging loop drops the first entry of every page, including the first page,
                    // which starts at the same time and offset.
                    List<AutoVPRSExportResult> periodEvents = await QueryEventsAsync(this.archiveClient, this.channelIds, this.fromTime, this.toTime, 0, 1, rawQueryOption);

                    if (periodEvents != null && periodEvents.Count > 0 && !cancellationToken.IsCancellationRequested)
                        results.Add(periodEvents[0]);

                    // Counts the events already seen that share the current from time, so the next
                    // request skips past them.
                    int offset = 0;

                    while (!cancellationToken.IsCancellationRequested)
                    {
                        // Reset on every page, so the first entry of each page is left out of
                        // results.
                        bool skipFirst = true;

                        List<AutoVPRSExportResult> page = await QueryEventsAsync(this.archiveClient, this.channelIds, from, toTime, offset, 500, rawQueryOption);

                        // An empty page ends paging for this option; QueryEventsAsync drops
                        // non-plate events, so a page can be empty even when the archive returned
                        // events.
                        if (page == null || page.Count <= 0 || cancellationToken.IsCancellationRequested)
                            break;

                        // The window start moves to the first entry's time before the entries are
                        // scanned.
                        from = new DateTime?(page[0].TimeUtc);

                        foreach (AutoVPRSExportResult autoVprsExportResult in page)
                        {
                            // Cancellation mid-page returns at once; the finally block still runs
                            // completedCallback, but the collected results are discarded.
                            if (cancellationToken.IsCancellationRequested)
                                return;

                            // Example: page times t1, t1, t2 with from = t1 give offset 1, then 2,
                            // then 0 with from = t2, so the next request starts at t2 with offset
                            // 0.
                            if (autoVprsExportResult.TimeUtc == from.GetValueOrDefault())
                                ++offset;
                            else
                                offset = 0;

                            if (autoVprsExportResult.TimeUtc > from.GetValueOrDefault())
                                from = new DateTime?(autoVprsExportResult.TimeUtc);

                            if (!skipFirst)
                            {
                                results.Add(autoVprsExportResult);
                            }
                            else
                            {
                                skipFirst = false;
                            }
                        }
                    }
                }

                // Ordering comes from the result type's own comparison and merges the per-option
                // lists before delivery.
                results.Sort();

                foreach (AutoVPRSExportResult autoVprsExportResult in results)
                    resultCallback(autoVprsExportResult);
            }
            catch (Exception ex)
            {
                SdkServices.Logger.Exception(ex, "fdkfkfdkfgkdvdf");
            }
            finally
            {
                completedCallback?.Invoke();
            }
        }

        /// <summary>
        /// Fetches one page of archive events and maps each PlateRecognizedEvent to an export row;
        /// other event kinds are dropped, so the list can be shorter than limit.
        /// </summary>
        private async Task<List<AutoVPRSExportResult>> QueryEventsAsync(Markers.ArchiveQueryClient session, SelectedItemsStrict<Guid> channels, DateTime? from, DateTime? to, int offset, int limit, RawQueryOptions options)
        {
            List<AutoVPRSExportResult> exportResults = new List<AutoVPRSExportResult>();

            Markers.ArchiveEventRequest request = new Markers.ArchiveEventRequest(channels, ExportSourceId,
                SelectedItems<EventCategories>.CreateAll(), from, to, true, offset, limit, null, options, true, null);

            FindSpecialEventsResult result = await PluginTools.ArchiveEventQuery.FindSpecialEventsAsync(session, request);

            if (result.Events != null && result.Events.Length != 0)
            {
                foreach (IArchiveEvent archiveEvent in result.Events)
                {
                    PlateRecognizedEvent plateRecognizedEvent = archiveEvent.RawEvent as PlateRecognizedEvent;
                    if (plateRecognizedEvent != null)
                    {
                        string str = "";
                        // The channel list is scanned for every event; the last channel with a
                        // matching id supplies the name, and the name stays an empty string if
                        // none matches.
                        foreach (RawChannelInfo rawChannelInfo in session.GetChannels(new Guid?()))
                        {
                            if (rawChannelInfo.Id == archiveEvent.ChannelId)
                                str = rawChannelInfo.Name;
                        }

                        string direction = GetDirectionText(archiveEvent.ChannelId, plateRecognizedEvent.Direction);

                        AutoVPRSExportResult autoVprsExportResult = new AutoVPRSExportResult()
                        {
                            TimeUtc = archiveEvent.RawEvent.EventTime,
                            PlateText = plateRecognizedEvent.PlateText,
                            PlateTextFormat = plateRecognizedEvent.PlateTextFormat,
                            Reliability = plateRecognizedEvent.Reliability,
                            Speed = plateRecognizedEvent.Speed,
                            Channels = str,
                            Direction = direction,
                            ChannelId = archiveEvent.ChannelId,
                            PlateEvent = plateRecognizedEvent
                        };

                        // Owner data comes from the first car record whose Like accepts the plate
                        // text; without a match these fields stay unset.
                        CarRecord carRecord = this.carRecords.FirstOrDefault(record =>
                            record.Like(plateRecognizedEvent.PlateText));

                        if (carRecord != null)
                        {
                            autoVprsExportResult.FirstName = carRecord.CarOwnerFirstName;
                            autoVprsExportResult.LastName = carRecord.CarOwnerSecondName;
                            autoVprsExportResult.Patronymic = carRecord.CarOwnerThirdName;
                            autoVprsExportResult.CarBrand = carRecord.CarModel;
                            autoVprsExportResult.CarColor = carRecord.CarColor;
                            autoVprsExportResult.AdditionalInfo = carRecord.AdditionalInfo;

                            string str2 = string.Empty;
                            int num = 0;
                            // Group names are joined with a comma and a space, so groups A and B
                            // give "A, B", and no groups give an empty string.
                            foreach (CarGroup carGroup in carRecord.Groups)
                            {
                                if (num++ != 0)
                                    str2 += ", ";
                                str2 += carGroup.Name;
                            }
                            autoVprsExportResult.Groups = str2;
                        }

                        exportResults.Add(autoVprsExportResult);
                    }
                }
            }
            return exportResults;
        }

        /// <summary>
        /// Returns the enum name of direction only when the channel's settings exist and enable
        /// PluginUseDirection, and an empty string otherwise; an int outside Directions comes out
        /// as its digits through Enum.ToString.
        /// </summary>
        private string GetDirectionText(Guid channelId, int direction)
        {
            ChannelSettings channelSettings = GetChannelSettings(channelId);

            bool flag = channelSettings != null && channelSettings.PluginUseDirection;
            string s = ((Directions)direction).ToString();

            return flag ? s : "";
        }

        /// <summary>
        /// Asks the settings provider about each event source id in turn and uses the first with
        /// non-null plugin settings, falling back to defaults if none has any; a settings object
        /// that is not ChannelSettings yields null, which GetDirectionText treats as direction
        /// turned off.
        /// </summary>
        private ChannelSettings GetChannelSettings(Guid channelId)
        {
            Markers.PluginSettingsResult settingsWrapper = default;

            foreach (Guid deviceId in SdkServices.EventSourceIds)
            {
                settingsWrapper = this.settingsProvider.GetFullPluginSettingsForChannel(deviceId, channelId);

                if (settingsWrapper.PluginSettings != null)
                    break;
            }

            if (settingsWrapper.PluginSettings == null)
                return ChannelSettings.GetDefaultSettings();

            return settingsWrapper.PluginSettings as ChannelSettings;
        }
    }
}
