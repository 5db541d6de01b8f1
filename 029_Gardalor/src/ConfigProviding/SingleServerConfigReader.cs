using System;
using System.IO;
using System.Xml.Serialization;
using AppServices;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// Reads this server's stored settings from SingleServerConfig.xml in the server's config
	/// directory (ServerPaths), or from the file given to the constructor. Each call reads the file
	/// again; a missing or unreadable file gives null.
	/// </summary>
	public class SingleServerConfigReader : ISingleServerConfigReader
	{
		public const string FileName = "SingleServerConfig.xml";

		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SingleServerConfig));
		private readonly string _path;

		public SingleServerConfigReader()
		{
		}

		public SingleServerConfigReader(string path)
		{
			_path = path;
		}

		public string GetPath()
		{
			return _path ?? Path.Combine(ServerPaths.GetConfigDirectory(), FileName);
		}

		public SingleServerConfig TryGetSingleServerConfig()
		{
			var path = GetPath();
			try
			{
				if (!File.Exists(path))
					return null;
				using (var stream = File.OpenRead(path))
					return (SingleServerConfig)Serializer.Deserialize(stream);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Reading the server config " + path + " failed.");
				return null;
			}
		}

		private static readonly object SaveLock = new object();

		/// <summary>Writes a temporary file and puts it in place, so a reader never meets a half-written config.</summary>
		public static void Save(SingleServerConfig config, string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			lock (SaveLock)
			{
				var temporary = path + ".tmp";
				using (var stream = File.Create(temporary))
					Serializer.Serialize(stream, config);
				if (File.Exists(path))
					File.Replace(temporary, path, null);
				else
					File.Move(temporary, path);
			}
		}
	}
}
