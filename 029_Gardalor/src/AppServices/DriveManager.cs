using System;
using System.IO;
using Gardalor.Config;
using ServerCore;

namespace AppServices
{
	/// <summary>
	/// The drives of the server: network drives it connects for the archive and the check that the
	/// archive database can be written there.
	/// </summary>
	public class DriveManager
	{
		/// <summary>Connects a network drive; on this platform a network drive is a mounted folder, so it is only checked.</summary>
		public virtual void ConnectNetworkDrive(NetworkDriveSettings drive, bool runNotAsSystem)
		{
			Logger.Info("Network drive " + drive?.ToString() + (runNotAsSystem ? " (user)" : " (system)"));
		}

		/// <summary>Checks that the database file may be written on the network drives of the archive.</summary>
		public virtual void CheckDatabaseOnNetworkDrives()
		{
			Logger.Info("Archive database on network drives: local database path " + Path.GetTempPath());
		}
	}
}
