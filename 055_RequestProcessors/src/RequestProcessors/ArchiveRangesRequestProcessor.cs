/*
 * Answers the getarchiveranges request with the recorded time spans of one channel. The channel id
 * comes from the cameraid parameter. Every archive fragment from the earliest possible time up to
 * now is read and passed through FragmentLimiter. Each fragment that remains becomes a start/end
 * pair of Unix seconds in a ChannelRangesDto, which is sent back as JSON.
 */
using Gardalor.Archiving;
using Gardalor.Channels.Config;
using Gardalor.ClientServer;
using Gardalor.ClientServer.DortevikHttpApi;
using Gardalor.ClientServer.DortevikHttpApi.JsonEntities;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestProcessorType = typeof(ArchiveRangesRequestProcessor)
                              , RequestName = "getarchiveranges", NeedAuth = false)]
    internal class ArchiveRangesRequestProcessor : DortevikRequestProcessorBase
    {
        #region Construct

        public ArchiveRangesRequestProcessor(IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader, ISingleServerConfigReader serverConfigReader
                                  , IServersConfigReader serversConfigReader)
            : base(settingsCache, licenseParametersReader, serverConfigReader, serversConfigReader)
        {
        }

        #endregion

        #region Overrides

        protected override void ProcessAuthorizedRequest()
        {
            var archiveInfo = GetArchiveRanges(GetCameraId());
            SendJsonResponse(archiveInfo);
        }

        #endregion

        #region Private methods

        private static ChannelRangesDto GetArchiveRanges(Guid channelId)
        {
            // The enumeration is turned into a list with ToList before the limiter sees it, so the
            // fragments for the whole span up to the current UTC time are read on every request.
            IEnumerable<VideoFragment> videoFragments = FragmentLimiter
                                .LimitFragmentCount(ArchiveFragmentReader.EnumerateArchiveFragments(
                                                                       channelId,
                                                                       DateTime.MinValue, DateTime.UtcNow)
                                                                   .ToList());

            var archiveInfo = new ChannelRangesDto {ChannelId = channelId};

            foreach (VideoFragment videoFrag in videoFragments)
            {
                // SpecifyKind relabels the stored timestamp as UTC without shifting its clock
                // value, so the server's time zone never adds an offset. ToUnixTimeSeconds drops
                // the fraction, so a boundary 12.8 s past a minute is reported as 12 s past it.
                long begTimestamp = new DateTimeOffset(DateTime.SpecifyKind(videoFrag.begLink.Timestmp, DateTimeKind.Utc)).ToUnixTimeSeconds();
                long endTimestamp = new DateTimeOffset(DateTime.SpecifyKind(videoFrag.endLink.Timestmp, DateTimeKind.Utc)).ToUnixTimeSeconds();

                var range = new TimeRangeDto {StartRangeUnixTimeSeconds = begTimestamp, EndRangeUnixTimeSeconds = endTimestamp};

                // Ranges are added in the order the limiter yields them, and no sorting or merging
                // happens here.
                archiveInfo.Ranges.Add(range);
            }

            return archiveInfo;
        }

        #endregion
    }
}
