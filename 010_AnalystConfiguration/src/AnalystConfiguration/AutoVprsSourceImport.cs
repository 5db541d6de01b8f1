/*
 * Pulls plate recognition events for one channel out of the archive page by page and hands each
 * one, as an AutoVPRSExportResult, to a callback supplied by the caller. DataExportToStream drives
 * the paging. Each query starts at the time of the last event passed on and carries a count of
 * events already passed on at that time, so a page can end inside a run of equal timestamps.
 * AutoVPRSSearch runs one query and turns each raw event into a result by reading fields found by
 * name in the registered plate event description. The optional post-process callback runs once
 * when the export ends, however it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AccessRules;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;
using ConfigStorage.RequestProcessors.RawProcessors.PlateRecognizedEventExport;

namespace AnalystConfiguration
{
    public class AutoVprsSourceImport
    {
        /// <summary>
        /// Identifies the plate recognition event both in the archive query and in the event
        /// registry lookup.
        /// </summary>
        public static readonly Guid PlateEventId = new Guid(0xC9D6D086, 0xC965, 0x4CF8, 0xAE, 0xF6, 0x85, 0xB3, 0x89, 0x4E, 0x3A, 0x4A);

        private readonly ArchiveSource _realTimeFrameProviderClient;
        private readonly Guid _channelId;
        private readonly DateTime _startTime;
        private readonly DateTime _finishTime;
        /// <summary>
        /// Maximum number of events requested per archive query.
        /// </summary>
        private readonly int _pagesize;
        private readonly Action<AutoVPRSExportResult> _exportResultCallback;
        private readonly Func<bool> _needSendWait;
        private readonly Func<bool> _dataCompleted;
        private readonly Action _postProcessCallback;

        public AutoVprsSourceImport(ArchiveSource realTimeFrameProviderClient, Guid channelId,
            DateTime startTime,
            DateTime finishTime, int pageSize, Action<AutoVPRSExportResult> exportResultCallback, Func<bool> needSendWait, Func<bool> dataCompleted, Action postProcessCallback = null)
        {
            _realTimeFrameProviderClient = realTimeFrameProviderClient;
            _channelId = channelId;
            _startTime = startTime;
            _finishTime = finishTime;
            _pagesize = pageSize;
            _exportResultCallback = exportResultCallback;
            _needSendWait = needSendWait; //if return true need wait if false => send data and wait if false
            _dataCompleted = dataCompleted; //if return true - transfer all
            _postProcessCallback = postProcessCallback;
        }

        /// <summary>
        /// Walks from _startTime to _finishTime, using currentTime and pageBegin as the cursor.
        /// Example with a page size of 3: a page t1, t2, t2 leaves currentTime at t2 and pageBegin
        /// at 2. The next page starts at t2 and keeps that count because its first event is at t2;
        /// for t2, t3, t3 the count goes to 3, then 1, then 2, leaving currentTime at t3 and
        /// pageBegin at 2.
        /// </summary>
        public void DataExportToStream()
        {
            try
            {
                DateTime currentTime = _startTime;
                int pageBegin = 0;
                do
                {
                    List<AutoVPRSExportResult> eventsToSend =
                        AutoVPRSSearch(_realTimeFrameProviderClient, _channelId, currentTime, _finishTime, pageBegin,
                                 _pagesize);

                    // A null or empty page ends the export; this is the normal exit once the
                    // archive has no more events in range.
                    if (eventsToSend == null || eventsToSend.Count <= 0)
                    {
                        break;
                    }

                    DateTime previousCurrentTime = eventsToSend[0].TimeUtc;
                    // Restarts the skip count unless this page begins at the timestamp the query
                    // started at, in which case the events already read there still count.
                    if (previousCurrentTime != currentTime)
                        pageBegin = 0;

                    foreach (AutoVPRSExportResult autoVpRsItem in eventsToSend)
                    {
                        // By the end of each page, pageBegin holds the number of events passed on
                        // at the last timestamp, counted across pages when one timestamp spans
                        // several.
                        if (autoVpRsItem.TimeUtc == previousCurrentTime)
                        {
                            pageBegin++;
                        }
                        else
                        {
                            pageBegin = 1;
                        }

                        currentTime = autoVpRsItem.TimeUtc;
                        previousCurrentTime = autoVpRsItem.TimeUtc;

                        // An event later than _finishTime stops the page before that event is
                        // sent; the do-while condition then fails as well, which ends the export.
                        if (currentTime > _finishTime) break;

                        _exportResultCallback(autoVpRsItem);

                        // Polled once per second. The wait also ends as soon as _dataCompleted
                        // turns true, and the return below then skips all remaining events and
                        // pages.
                        while (_needSendWait() && !_dataCompleted())
                            Thread.Sleep(1000);

                        if (_dataCompleted()) return;
                    }
                } while (currentTime <= _finishTime);
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is logged and ends the export without being rethrown; this
                // includes First finding no matching field in AutoVPRSSearch.
                ErrorLog.LogError(ex, "fdkfkfdkfgkdvdf");
            }
            finally
            {
                // Runs after normal completion, an early return, an interruption or a logged error
                // alike, so the caller's closing step happens exactly once.
                _postProcessCallback?.Invoke();
            }
        }



        /// <summary>
        /// Queries one page of plate events for the single channel between startTime and
        /// finishTime, passing pageBegin and pageSize as the paging values. Returns an empty list
        /// when the archive returns no events.
        /// </summary>
        private static List<AutoVPRSExportResult> AutoVPRSSearch(ArchiveSource exportClient, Guid channelId, DateTime
                startTime, DateTime finishTime, int pageBegin, int pageSize)
        {
            List<AutoVPRSExportResult> res = new List<AutoVPRSExportResult>();
            List<Guid> channelsList = new List<Guid>() {channelId};

            IArchiveEvent[] eventsList = exportClient
                .QueryEvents(new EventQuery(ItemSelectors.Strict(channelsList), PlateEventId,
                    SelectedItems<EventCategories>.CreateAll(), startTime, finishTime, true, pageBegin, pageSize,
                    null, null, true, null)).Events;

            if (eventsList == null || eventsList.Length == 0) return res;

            // Each field is taken as the first entry whose name contains the given text, ignoring
            // case; First throws when no name matches.
            EventDescription eventDescription =
                AnalystRegistry.GetEventRegistry().Events[PlateEventId];
            EventFieldDescription plateTextField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("plateText", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription plateTextFormatField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("plateTextFormat", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription lastNameField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("lastName", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription firstNameField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("firstName", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription patronymicField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("patronymic", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription reliabilityField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("reliability", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription speedField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("speed", StringComparison.OrdinalIgnoreCase) != -1).Value;
            EventFieldDescription groupsField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("groups", StringComparison.OrdinalIgnoreCase) != -1).Value;

            EventFieldDescription carbrandField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("carbrand", StringComparison.OrdinalIgnoreCase) != -1).Value;

            EventFieldDescription carcolorField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("carcolor", StringComparison.OrdinalIgnoreCase) != -1).Value;

            EventFieldDescription directionField = eventDescription.FieldsDescription
                .First(x => x.Value.Name.IndexOf("direction", StringComparison.OrdinalIgnoreCase) != -1).Value;

            // The direction field holds an int; the enum type attached to it by
            // EventEnumDescriptionForIntField is used to turn that number into a member name.
            Type enumType = directionField.FieldInfo
                    .GetCustomAttributes(true).OfType<EventEnumDescriptionForIntField>().First().EnumType;

            foreach (IArchiveEvent eventItem in eventsList)
            {
                int directionValue = (int) directionField.FieldInfo.GetValue(eventItem.RawEvent);
                string directionValueString = "";

                // Scans every enum value; the last member whose value equals the stored int wins,
                // and no match leaves the direction empty.
                foreach (object enumValue in Enum.GetValues(enumType))
                {
                    if ((int) enumValue == directionValue)
                        directionValueString = enumValue.ToString();
                }

                res.Add(new AutoVPRSExportResult
                {
                    TimeUtc = eventItem.RawEvent.EventTime,
                    PlateText = new string(plateTextField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    PlateTextFormat = new string(plateTextFormatField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    FirstName = new string(firstNameField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    LastName = new string(lastNameField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    Patronymic = new string(patronymicField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    Reliability = (double) reliabilityField.FieldInfo.GetValue(eventItem.RawEvent),
                    Speed = (double) speedField.FieldInfo.GetValue(eventItem.RawEvent),
                    Groups = new string(groupsField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    Carbrand = new string(carbrandField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    Carcolor = new string(carcolorField.FieldInfo.GetValue(eventItem.RawEvent) as char[]),
                    Direction = directionValueString,
                });
            }

            return res;
        }
    }


}
