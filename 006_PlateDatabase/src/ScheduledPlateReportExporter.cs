/*
 * Builds scheduled plate-recognition reports for a set of channels and a time period. The car
 * catalog is loaded on a long-running task, then turned into archive query options: plate masks
 * for the selected groups, split into blocks of 20, plus any selected directions. An export job
 * runs with those options and reports each result through a callback into a shared list. The
 * results are then sorted into per-channel batches, and owner details are filled in by matching
 * each plate against the catalog. MatchingHelpers holds standalone group and text matching
 * utilities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Events;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal sealed class ScheduledPlateReportExporter
    {
        /// <summary>
        /// Block size for plate masks per query option, not a row cap on results: 45 masks become
        /// (45 + 19) / 20 = 3 options holding 20, 20 and 5 masks.
        /// </summary>
        private const int ArchiveDbMaxResultRowsLimit = 20;
        /// <summary>
        /// Flag sent with every direction comparison; plate mask comparisons use 1 instead.
        /// </summary>
        private const int DirectionComparisonFlag = 16;

        private readonly Framework.PluginHost _pluginHost;
        private readonly ICarStore _carStore;
        /// <summary>
        /// Filled by OnExportResult while the job runs, cleared before each run and read once the
        /// run completes.
        /// </summary>
        private readonly List<AutoVPRSExportResult> _exportResults;
        private readonly Framework.ChannelInfoSource _channelInfoSource;
        private readonly object _syncRoot = new object();

        private Framework.ChannelInfoSource ChannelInfo => _channelInfoSource;

        public ScheduledPlateReportExporter(
            Framework.PluginHost pluginHost,
            ICarStore carStore)
        {
            _pluginHost = pluginHost;
            _carStore = carStore;
            // Fetched once and reused by every export job this instance starts.
            _channelInfoSource = pluginHost.GetChannelInfoSource();
            _exportResults = new List<AutoVPRSExportResult>();
        }

        public async Task<List<PlateExport.PlateEventBatch>> GenerateReportsAsync(
            Gardalor.ScheduledReports.IScheduledReportSettings settings,
            CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException if the settings are of any other
            // scheduled-report type.
            return await GetPlateReportsAsync((PlateScheduledReportSettings) settings, cancellationToken);
        }

        private async Task<List<PlateExport.PlateEventBatch>>
            GetPlateReportsAsync(PlateScheduledReportSettings settings, CancellationToken cancellationToken)
        {
            var s = settings.Period.StartTimeUtc;
            var e = settings.Period.EndTimeUtc;
            var cids = settings.ChannelIds;
            var t = SelectedItemsStrict<Guid>.CreateStrictSelective(cids);
            var channelIds = cids;
            // One empty batch per channel ID, in settings order, so channels with no events still
            // appear in the report. With duplicate IDs, results go only to the first matching
            // batch.
            var ret = channelIds.Select(
                channelId => new PlateExport.PlateEventBatch(
                    channelId,
                    new List<PlateRecognizedEvent>())).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            // LoadCarRecords catches store failures and returns an empty list, so awaiting this
            // task does not throw for them.
            var carCatalogTask =
                new Task<List<CarRecord>>(LoadCarRecords, TaskCreationOptions.LongRunning);
            carCatalogTask.Start();

            var groupCachedRecord = await carCatalogTask;

            var q = BuildQueryOptions(settings, groupCachedRecord);

            var m = new PlateExport.PlateExportJob(
                _pluginHost,
                ChannelInfo,
                groupCachedRecord,
                t,
                s,
                e,
                q,
                OnExportResult,
                () => { },
                cancellationToken);

            // Without this, results left from a previous call on the same instance would be added
            // to this report.
            _exportResults.Clear();
            await m.RunExportAsync();

            cancellationToken.ThrowIfCancellationRequested();

            foreach (var autoVPRSExportResult1 in _exportResults)
            {
                // First throws InvalidOperationException if a result carries a channel ID that has
                // no batch.
                ret.First(i => i.GetBatchId() == autoVPRSExportResult1.ChannelId).GetPlateEvents().Add(
                    autoVPRSExportResult1.PlateEvent);
            }

            // Runs after distribution and changes the event objects in place, so the returned
            // batches already hold the owner data.
            IdentifyEvents(ret.SelectMany(f => f.GetPlateEvents()).ToList(), groupCachedRecord);

            return ret;
        }

        private static void IdentifyEvents(IEnumerable<PlateRecognizedEvent> events, IReadOnlyCollection<CarRecord> records)
        {
            foreach (var plateRecognizedEvent in events)
            {
                // When several records match, the first in catalog order wins.
                var carCatalogRecord = records.FirstOrDefault(carCatalogRecord1 => carCatalogRecord1.Like(plateRecognizedEvent.PlateText));

                FillOwnerInfo(plateRecognizedEvent, carCatalogRecord);
            }
        }

        private static void FillOwnerInfo(PlateRecognizedEvent plateEvent, CarRecord record)
        {
            // An unmatched event keeps its existing owner fields; only IsIdentified is set.
            if (record == null)
            {
                plateEvent.IsIdentified = false;
            }
            else
            {
                plateEvent.FirstName = record.CarOwnerFirstName;
                plateEvent.LastName = record.CarOwnerSecondName;
                plateEvent.Patronymic = record.CarOwnerThirdName;
                plateEvent.AdditionalInfo = record.AdditionalInfo;
                plateEvent.CarBrand = record.CarModel;
                plateEvent.CarColor = record.CarColor;
                plateEvent.Groups = JoinGroupNames(record.Groups);
                plateEvent.CatalogId = record.Id;
                plateEvent.ExternalId = record.ExternalId;
                plateEvent.ExternalOwnerId = record.ExternalOwnerId;
                plateEvent.IsIdentified = true;
            }
        }

        /// <summary>
        /// Builds a comma-separated name list, e.g. groups A and B give "A, B"; an empty list gives
        /// an empty string.
        /// </summary>
        private static string JoinGroupNames(IReadOnlyList<CarGroup> groups)
        {
            var r = string.Empty;
            var i = 0;
            for (var count = groups.Count; i < count; ++i)
            {
                if (i != 0)
                    r += ", ";
                r += groups[i].Name;
            }

            return r;
        }

        private static List<RawQueryOptions> BuildQueryOptions(PlateScheduledReportSettings settings, List<CarRecord> records)
        {
            var groups = new List<RawQueryOptions>();

            // A null or empty group selection means no plate filtering: a single empty option is
            // used instead.
            var haveCarGroups = settings.Groups != null && settings.Groups.Count > 0;
            var haveDirection = settings.DirectionForPlateNumbers != null && settings.DirectionForPlateNumbers.Count > 0;

            if (haveCarGroups)
            {
                var numberMaskList = new List<object>();

                foreach (var record in records)
                {
                    if (!HasCommonGroup(record.Groups, settings.Groups))
                        continue;

                    // Whitespace is stripped and duplicates are skipped, so plates that differ
                    // only in spacing become one mask.
                    var plateNumber = record.GetLicensePlateNumberWithOutWhitespace();
                    if (!numberMaskList.Contains(plateNumber))
                        numberMaskList.Add(plateNumber);
                }

                var additionalFlags = new List<int>();
                var comparisonTypes = new List<ArchiveDbDataComparisonTypes>();

                for (var i = 0; i < numberMaskList.Count; i++)
                {
                    additionalFlags.Add(1);
                    comparisonTypes.Add(ArchiveDbDataComparisonTypes.Like);
                }

                // Keeps numberOfBlocks at 1 when no record is in the selected groups. Without it
                // the option list would be empty, and the direction filter would have nowhere to
                // go.
                if (!numberMaskList.Any())
                {
                    additionalFlags.Add(1);
                    comparisonTypes.Add(ArchiveDbDataComparisonTypes.Like);
                    numberMaskList.Add("-1");
                }

                // Ceiling division: 20 masks give 1 block, 21 give 2.
                var numberOfBlocks = (numberMaskList.Count + ArchiveDbMaxResultRowsLimit - 1) /
                                     ArchiveDbMaxResultRowsLimit;

                for (var i = 0; i < numberOfBlocks; i++)
                {
                    var rawQueryOption = new RawQueryOptions();
                    var additionalFlagsBlock = new List<int>();
                    var comparisonTypesBlock = new List<ArchiveDbDataComparisonTypes>();
                    var numberMaskListBlock = new List<object>();

                    for (var j = i * ArchiveDbMaxResultRowsLimit;
                        j < (i + 1) * ArchiveDbMaxResultRowsLimit;
                        j++)
                    {
                        // Guards the last, partial block, whose index range runs past the end of
                        // the mask list.
                        if (j < numberMaskList.Count)
                        {
                            additionalFlagsBlock.Add(additionalFlags[j]);
                            comparisonTypesBlock.Add(comparisonTypes[j]);
                            numberMaskListBlock.Add(numberMaskList[j]);
                        }
                    }

                    rawQueryOption.AddComparison(additionalFlagsBlock, comparisonTypesBlock,
                        numberMaskListBlock);

                    groups.Add(rawQueryOption);
                }
            }
            else
            {
                groups.Add(new RawQueryOptions());
            }

            // The same direction lists are added to every option, so each plate block is filtered
            // by the same directions.
            if (haveDirection)
            {
                var s = new List<object>();
                var additionalFlags = new List<int>();
                var comparisonTypes = new List<ArchiveDbDataComparisonTypes>();

                foreach (var direction in settings.DirectionForPlateNumbers)
                {
                    s.Add(direction);
                    additionalFlags.Add(DirectionComparisonFlag);

                    comparisonTypes.Add(ArchiveDbDataComparisonTypes.Like);
                }

                foreach (var rawQueryOption in groups)
                {
                    rawQueryOption.AddComparison(additionalFlags, comparisonTypes, s);
                }
            }

            return groups;
        }

        /// <summary>
        /// Compares groups by Id only. A record with no groups never matches.
        /// </summary>
        private static bool HasCommonGroup(List<CarGroup> recordGroups, List<CarGroup> selectedGroups)
        {
            return recordGroups.Any(dbGroup => selectedGroups.Any(group => group.Id == dbGroup.Id));
        }

        /// <summary>
        /// Passed to the export job as its result callback; it does no filtering, only appends.
        /// </summary>
        private void OnExportResult(AutoVPRSExportResult result)
        {
            _exportResults.Add(result);
        }

        /// <summary>
        /// Runs on the long-running task started in GetPlateReportsAsync. After a logged failure
        /// the report continues with an empty catalog: no event is identified, and a group filter
        /// reduces to the single "-1" mask.
        /// </summary>
        private List<CarRecord> LoadCarRecords()
        {
            try
            {
                return _carStore.GetRecords();
            }
            catch (Exception e)
            {
                AppEnvironment.LogHelper.Logger.Error(e, "Failed to get cached records from carDatabaseProvider");
                return new List<CarRecord>();
            }
        }
    }

    internal static class MatchingHelpers
    {
        /// <summary>
        /// Same Id test as HasCommonGroup, but over IEnumerable. selectedGroups is enumerated again
        /// for each record group.
        /// </summary>
        public static bool AnyGroupMatches(IEnumerable<CarGroup> recordGroups, IEnumerable<CarGroup> selectedGroups)
        {
            return recordGroups.Any(dbGroup => selectedGroups.Any(group => group.Id == dbGroup.Id));
        }

        public static bool ContainsIgnoreCase(string text, string value)
        {
            // Lowercases both strings with the current culture before the substring check. A null
            // argument throws NullReferenceException.
            return text.ToLower().Contains(value.ToLower());
        }

        public static string RemoveSpaces(string text)
        {
            // Removes only space characters; tabs and other whitespace remain. An empty string
            // returns "".
            return text.ToCharArray().
                Where(charPlate => charPlate != ' ').
                Aggregate("", (current, charPlate) => current + charPlate.ToString());
        }
    }
}
