/*
 * Searches one page of archive events for face detections that the person store matches against
 * the requested index at the given threshold, and returns the matches with a moved time window for
 * the next page. Cancellation, a missing store or unloaded storage returns early with no events.
 * Callers pass the returned from/to times back in to continue the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FaceRecognition.Events;
using static Localization.Resources;

namespace FaceStorage
{
internal class FindFaceCommandHandler : FaceCommandExecutorBase
{
protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor processor)
{
try
{
if (context.IsCancellationRequested())
{
return new FindFaceCommandResult(true);
}
if (context.GetPersonStore() == null)
{
return new FindFaceCommandResult(true, false, "IndexStorage is null");
}
if (context.GetStorage() == null)
{
return new FindFaceCommandResult(true, false, "FaceDatabaseProvider is null");
}
if (!context.GetStorage().IsLoaded())
{
return new FindFaceCommandResult(true, false, AuthorizationMessages.StorageNotReady());
}

FindFaceCommand q = (FindFaceCommand)command;

var index = q.Index;
var eventCount = q.EventCount;
var sortByDesc = q.SortByDesc;
var detected = new List<Gardalor.RealTimeFrameProviding.IArchiveEvent>();
// The threshold arrives as a percent and is scaled to a fraction, so 75 becomes 0.75 for
// TryCompare.
var threshold = q.Threshold / 100f;
var toTime = q.ToTimeUtc;
var fromTime = q.FromTimeUtc;
// With EventCount 0 or below, the first match takes remaining below zero and stops the loop, so at
// most one event is returned.
var remaining = eventCount;
var hasMore = true;

var archiveEvents = await context.GetStorage().SearchArchiveEventsAsync(
fromTime, toTime, q.Channels, 1000, sortByDesc);

Gardalor.RealTimeFrameProviding.IArchiveEvent lastRead = null;
foreach (var evt in archiveEvents)
{
lastRead = evt;
if (evt.RawEvent is FaceDetectedNotifyEvent fe
&& context.GetPersonStore().TryCompare(index, fe.BinaryIndex, threshold, out var similarity))
{
// The score is written onto the raw event itself, so each returned archive event carries its
// similarity.
fe.Similarity = similarity;
detected.Add(evt);

remaining--;
if (remaining <= 0)
{
break;
}
}
}

// The window moves past the last event examined, so events left unread after an early break are
// scanned on the next page. The 1 ms step keeps the boundary event out of the next page.
if (archiveEvents.Count <= 0)
{
// Only an empty page ends the search; a page of fewer than 1000 events still reports more to read.
hasMore = false;
}
else if (sortByDesc)
{
toTime = lastRead.RawEvent.EventTime - TimeSpan.FromMilliseconds(1);
}
else
{
fromTime = lastRead.RawEvent.EventTime + TimeSpan.FromMilliseconds(1);
}

var r = new FindFaceCommandResult(detected, hasMore, fromTime, toTime, false, false, null);

return r;
}
catch (Exception e)
{
Diagnostics2.ErrorLogger.LogException(e, command.ToString());
return new FindFaceCommandResult(true, false, "Failed to find similar faces");
}
}
}
}
