namespace Gardalor
{
	/// <summary>The server's own debug settings: config backups and forced garbage collection.</summary>
	public partial class DebugServerParams
	{
		public DebugBackupParams BackupParams { get; set; } = new DebugBackupParams();

		/// <summary>Minutes between forced garbage collections; 0: none.</summary>
		public int GcCollectIntervalMin { get; set; }
	}

	/// <summary>
	/// Pruning of the config backups: the oldest backup folders are deleted while all of them
	/// together take more than MaxBackupFolderSizeMb.
	/// </summary>
	public class DebugBackupParams
	{
		public bool EnableBackupDeletion { get; set; } = true;

		public int MaxBackupFolderSizeMb { get; set; } = 100;
	}
}
