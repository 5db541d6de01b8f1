namespace Gardalor.ServerUpdate
{
	/// <summary>
	/// Where the server's self-update stands. The numbers are the ones the server updater stores and
	/// compares (1 nothing to install, 2 a package is there, 3 the last install or rollback failed,
	/// 4 installing, 5 rolling back, 6 waiting for the archive administrator).
	/// </summary>
	public enum ServerUpdateStates
	{
		Idle = 0,
		NoUpdate = 1,
		NewUpdateDownloaded = 2,
		PackageReceived = NewUpdateDownloaded,
		Failed = 3,
		Installing = 4,
		RevertingInstall = 5,
		WaitingForArchiveAdministrator = 6,
		DownloadingPackage = 7
	}
}
