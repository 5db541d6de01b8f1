/*
 * Searches the archive for events of one fixed type on a single channel within a time window and
 * turns them into person search results, attaching a base64 screenshot only to the final event.
 * The constructor builds an events finder over the archive connection and a photo fetcher over the
 * frame provider. SearchPersonsAsync reads the session config, builds a query filtered to the
 * channel's device id, runs the lookup on a long-running task, optionally reverses the order, then
 * maps each event. Events that throw while being mapped are logged and left out.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;
using MessengerBotIntegration.SmartAssistant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Types = MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    class PersonSearchService
    {
        private readonly SpecialEventsFinder specialEventsFinder;
        private readonly IBotSession session;
        private readonly PhotoFetcher photoFetcher;

        public PersonSearchService(IBotSession session, MessengerBotCommon.ArchiveConnection archiveConnection, IFrameDataProvider frameDataProvider)
        {
            this.specialEventsFinder = new SpecialEventsFinder(archiveConnection);
            this.session = session;
            this.photoFetcher = new PhotoFetcher(frameDataProvider);
        }

        public async Task<List<Types.PersonSearchResult>> SearchPersonsAsync(Guid channelId,
                                                                             DateTime periodFrom,
                                                                             DateTime periodTo,
                                                                             int limit,
                                                                             bool isBackward,
                                                                             AuthInfo authInfo)
        {
            var commonConfig = session.GetConfig();

            // Narrows the query to the analyst channel ids attached in the current config.
            var selectedObject = SelectedItemsStrict<Guid>.CreateStrictSelective(ConfigExtensions.GetAttachedAnalystChannelIds(commonConfig));
            var eventType = new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D");
            var catigories = SelectedItems<EventCategories>.CreateAll();
            var now = DateTime.UtcNow;
            // Caps the window end at the current UTC time: a future periodTo becomes now, and any
            // other value is converted to UTC.
            var periodTo1 = periodTo > now ? now : periodTo.ToUniversalTime();

            var optionQuery = new RawQueryOptions();
            optionQuery.AddComparison(ArchiveDbDataField.DeviceId,
                                      ArchiveDbDataComparisonTypes.Equal,
                                      channelId);

            // The direction flag is the inverse of isBackward, so the query's order follows the
            // caller's choice.
            var queryParameters = new EventAttachments.ArchiveQuery(
                                  selectedObject,
                                  eventType,
                                  catigories,
                                  periodFrom,
                                  periodTo1,
                                  !isBackward,
                                  0,
                                  limit,
                                  null,
                                  optionQuery,
                                  true,
                                  null);

            // The finder call is synchronous, so it runs on a long-running task to keep the
            // awaiting caller from blocking.
            var eventResult =
                await TaskLauncher.RunLongRunningTaskAsync(() =>
                specialEventsFinder.FindSpecialEvents(commonConfig, queryParameters));

            // Reverses the array in place, so a backward search returns its results in the
            // opposite order to the query.
            if (isBackward)
                Array.Reverse(eventResult.Events);

            var result = new List<Types.PersonSearchResult>();

            foreach (var iEvent in eventResult.Events)
            {
                try
                {
                    var attachment = iEvent.RawEvent.GetAttachments() as EventAttachments.AttachmentInfo;
                    // Events without AttachmentInfo are skipped entirely and produce no result.
                    if (attachment == null)
                        continue;
                    var channelId1 = iEvent.ChannelId;
                    var eventTime = iEvent.RawEvent.EventTime;
                    string screenShotEncoded = string.Empty;
                    // Only the last event in the possibly reversed array fetches a photo; every
                    // other result carries an empty string, as does the last one if the fetch
                    // returns null.
                    if (iEvent == eventResult.Events.Last())
                    {
                        var screenShot = await photoFetcher.GetPhotoAsync(authInfo, attachment, channelId1, iEvent.RawEvent.EventTime);
                        if (screenShot != null)
                            screenShotEncoded = Convert.ToBase64String(screenShot);
                    }
                    var graph = new Types.PersonSearchResult(channelId1, eventTime, screenShotEncoded);
                    result.Add(graph);
                }
                catch (Exception ex)
                {
                    // Logs the failure with the raw event's type name and moves on to the next
                    // event.
                    var exceptionType = iEvent.RawEvent.GetType().Name;
                    ServiceNames.Diagnostics2.Catch(ex, "Bought data from the archive entered the event log: " + exceptionType);
                }
            }
            return result;
        }
    }
}
