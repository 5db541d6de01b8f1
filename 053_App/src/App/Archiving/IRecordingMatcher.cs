/*
 * Matches archive keys under a marker to a list of snapshots.
 */
using System.Collections.Generic;
using Gardalor.Config;

namespace App.Archiving;

internal interface IRecordingMatcher
{
	List<ArchiveSnapshot> MatchRecordings(ArchiveMarker marker, List<ArchiveKey> keys);
}
