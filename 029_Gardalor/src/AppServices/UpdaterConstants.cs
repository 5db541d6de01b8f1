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

		/// <summary>The applications the server install stops (055 InstallUpdateRequestProcessor), the server first; the list's last two
		/// names are of no known program here and name the server and its configurator again.</summary>
		public const string sqreHj0Bjk = GalsaVel;
		public const string pIAehjl13u = BrirarelConfigurator;
		public const string F8Oe2bjdh3 = BrirarelArchiveExport;
		public const string kbSe73KcdO = BrirarelMigrator;
		public const string Fd6e40nSjY = BrirarelPlayer;
		public const string LOtejU78jg = GalsaVelConfigurator;
		public const string cljeC5rXM4 = BrirarelUtils;
		public const string cR1etHdKr4 = BrirarelAccessConfigurator;
		public const string jMMegVDX5I = BrirarelManager;
		public const string HqhesXy0lt = BrirarelRtspServer;
		public const string YXmeXGbDcE = BrirarelLogExport;
		public const string tl4eMyQT93 = BrirarelArchiveBackupService;
		public const string X7IeLJ6dHn = GalsaVel;
		public const string hQ4eSc6EWH = GalsaVelConfigurator;
	}
}
