/*
 * Serializable answer of the archive check. The parameterless constructor means no frame was
 * found, leaving HasArchive false and no timestamp; the other constructor sets both.
 */
using System;
using AccessRules;

namespace ConfigStorage.RequestProcessors.ServerSideCommandsProcessors
{
	[Serializable]
	[ConfigStorageRequest]
	public class CheckArchiveResult
	{
		public bool HasArchive;
		public DateTime? NearestFrameTimestamp;


		public CheckArchiveResult()
		{
		}


		public CheckArchiveResult(DateTime nearestFrameTimestamp)
		{
			HasArchive = true;
			NearestFrameTimestamp = nearestFrameTimestamp;
		}
	}
}
