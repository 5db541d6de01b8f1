using System;
using System.Collections.Generic;

namespace App.Archiving;

/// <summary>
/// Setter-shaped methods each take one handler; whether a call replaces or adds is not set here.
/// </summary>
internal interface IArchiveEvents
{
	[System.Runtime.CompilerServices.SpecialName]
	void Started2(Action value);

	[System.Runtime.CompilerServices.SpecialName]
	void Started(Action value);

	[System.Runtime.CompilerServices.SpecialName]
	void Recorded(Action<ArchiveKey, ArchiveMarker> value);

	[System.Runtime.CompilerServices.SpecialName]
	void Recorded2(Action<ArchiveKey, ArchiveMarker> value);

	void ArchiveRecords(ArchiveMarker marker, List<ArchiveKey> list);

	/// <summary>
	/// Removes records older than the given date.
	/// </summary>
	void PurgeBefore(DateTime expirationDate);

	/// <summary>
	/// Flush writes out buffered work; Close ends use of the store.
	/// </summary>
	void Flush();

	void Close();
}
