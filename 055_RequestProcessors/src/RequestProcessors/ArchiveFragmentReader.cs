/*
 * Collects the recorded fragments of one channel over a time range from two sources and merges
 * them into one array. The archive statistics are queried up to the server's latest record time.
 * An event reader for the chosen archive type then adds fragments over the full requested range.
 * Statistics fragments come first, followed by event-reader fragments in the order the reader
 * returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor.Archiving;
using Gardalor.NewArchive;
using ServerCore;

namespace RequestProcessors
{
    internal class ArchiveFragmentReader
    {



        public static VideoFragment[] FindArchiveFragments(Guid channleId, DateTime fromTimeUtc, DateTime toTimeUtc, int maxFrgms, ArchiveTypes archiveType = ArchiveTypes.MetadataOnFiles)
        {
            try
            {
                ArchiveManager archiveManager = ServerCoreAccessor.GetArchiveService();
                // When the server reports no latest record time, the requested end is used, so the
                // clamp below leaves the range unchanged.
                DateTime lastArchiveTimeUtc = archiveManager.GetServerLatestRecordTime() ?? toTimeUtc;

                // The end is clamped to the latest record: asking for 10:00–12:00 when the last
                // record is at 11:30 queries 10:00–11:30.
                var result = archiveManager.Statistics().FindFragments(channleId, fromTimeUtc, toTimeUtc > lastArchiveTimeUtc ? lastArchiveTimeUtc : toTimeUtc, maxFrgms, out VideoFragment[] videoFragments);

                // A non-positive count, a null array or a count that differs from the array length
                // discards the statistics result, leaving only event-reader fragments.
                if (result <= 0 || videoFragments == null || videoFragments.Length != result)
                {
                    result = 0;
                    videoFragments = null;
                }

                using (var dbAccessor = archiveManager.GetEventReader(new ArchiveCommon.ArchiveKey(archiveType, MediaTypes.Frames, channleId)))
                {
                    var dbFragments = dbAccessor.FindFragments(fromTimeUtc, toTimeUtc);

                    // Sized for both sources: 3 statistics fragments plus 2 event fragments give 5
                    // slots, 0–2 and then 3–4.
                    var result1 = new VideoFragment[dbFragments.Count + result];
                    var k = 0;
                    if (result > 0 && videoFragments != null)
                        for (; k < result; k++)
                        {
                            result1[k] = videoFragments[k];
                        }

                    foreach (RecordFragment rf in dbFragments)
                    {
                        result1[k] = new VideoFragment(channleId, new FrameLink(channleId, rf.FromTimeUtc, null), new FrameLink(channleId, rf.ToTimeUtc, null), rf.FragmentType);
                        k++;
                    }

                    return result1;
                }


            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory is rethrown; any other failure is logged and the method returns
                // null rather than an empty array.
                throw;
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "Error getting fragments from archive");
            }

            return null;
        }

        public static IEnumerable<VideoFragment> EnumerateArchiveFragments(Guid channleId, DateTime fromTimeUtc, DateTime toTimeUtc)
        {

            using (var dbAccessor = ServerCoreAccessor.GetArchiveService().GetEventReader(new ArchiveCommon.ArchiveKey(ArchiveTypes.Video, MediaTypes.Frames, channleId)))
            {
                var dbFragments = dbAccessor.GetDateTimeIntervals(fromTimeUtc, toTimeUtc);

                // Each interval maps to a VideoFragment whose start and end links carry the
                // interval bounds and no fragment type.
                return dbFragments.Select(videoFragment => new VideoFragment(channleId, new FrameLink(channleId, videoFragment.StartArchiveDateTime, null), new FrameLink(channleId, videoFragment.EndArchiveDateTime, null)));
            }
        }
    }
}
