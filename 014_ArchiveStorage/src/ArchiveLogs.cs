/*
 * Holds the shared named loggers for the archive code, one each for errors, debug output, general
 * info, work progress and repairs, created when the class is first used.
 */
namespace ArchiveStorage
{
	static class ArchiveLogs
	{
		public static ArchiveKeys.ActivityLogger ErrorLog = ArchiveCommon.LogManager.GetLogger("ErrorArchive");
		public static ArchiveKeys.ActivityLogger DebugLog = ArchiveCommon.LogManager.GetLogger("DebugArchive");
		public static ArchiveKeys.ActivityLogger InfoLog = ArchiveCommon.LogManager.GetLogger("ArchiveInfo");
		public static ArchiveKeys.ActivityLogger WorkLog = ArchiveCommon.LogManager.GetLogger("ArchiveWork");
		public static ArchiveKeys.ActivityLogger RepairLog = ArchiveCommon.LogManager.GetLogger("ArchiveRepair");
	}
}
