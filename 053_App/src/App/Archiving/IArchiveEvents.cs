using System;
using System.Collections.Generic;

namespace App.Archiving;

/// <summary>
/// The archive seeker's events and work, as its user (ArchiveFrameReceiver) calls them.
/// </summary>
internal interface IArchiveEvents
{
	event Action Started;

	event Action<ArchiveKey, ArchiveMarker> Recorded;

	void ArchiveRecords(ArchiveMarker marker, List<ArchiveKey> list);

	/// <summary>
	/// Removes records older than the given date.
	/// </summary>
	void PurgeBefore(DateTime expirationDate);

	/// <summary>
	/// Loads again for the playback direction; Close ends use of the store.
	/// </summary>
	void RebootLoadingForPlaybackDirection();

	void Close();
}
