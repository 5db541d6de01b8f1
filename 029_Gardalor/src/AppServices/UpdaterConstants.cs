namespace AppServices
{
	/// <summary>
	/// Process names of the product's applications, and of the updater.
	/// </summary>
	public static class UpdaterConstants
	{
		public const string GalsaVel = "GalsaVel";
		public const string BrirarelConfigurator = "BrirarelConfigurator";
		public const string BrirarelArchiveExport = "BrirarelArchiveExport";
		public const string BrirarelMigrator = "BrirarelMigrator";
		public const string BrirarelPlayer = "BrirarelPlayer";
		public const string GalsaVelConfigurator = "GalsaVelConfigurator";
		public const string BrirarelUtils = "BrirarelUtils";
		public const string BrirarelAccessConfigurator = "BrirarelAccessConfigurator";
		public const string BrirarelManager = "BrirarelManager";
		public const string BrirarelRtspServer = "BrirarelRtspServer";
		public const string BrirarelLogExport = "BrirarelLogExport";
		public const string BrirarelArchiveBackupService = "BrirarelArchiveBackupService";

		/// <summary>The updater executable's name, without extension.</summary>
		public const string mCDeILqfZD = "GalsaVelUpdater";
	}
}
