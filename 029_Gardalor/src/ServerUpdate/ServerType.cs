using System;
using MelteRo;

namespace Gardalor.ServerUpdate
{
	/// <summary>The kind of server an update package is built for: an update installs only on a server of the same kind.</summary>
	[Serializable]
	public class ServerType
	{
		public InstallationTypes InstallationType { get; set; }
		public OSType OsType { get; set; }
		public ServerEditions ServerEdition { get; set; }
		public bool IsNvrMode { get; set; }
		public Platforms Platform { get; set; }

		public override bool Equals(object obj)
		{
			return obj is ServerType other && InstallationType == other.InstallationType && OsType == other.OsType
				&& ServerEdition == other.ServerEdition && IsNvrMode == other.IsNvrMode && Platform == other.Platform;
		}

		public override int GetHashCode()
		{
			return ((int)InstallationType * 397) ^ ((int)OsType * 31) ^ ((int)ServerEdition * 7) ^ (IsNvrMode ? 1 : 0) ^ ((int)Platform << 8);
		}
	}

	public enum OSType
	{
		Windows,
		Debian
	}

	public enum Platforms
	{
		x86,
		x64
	}
}
