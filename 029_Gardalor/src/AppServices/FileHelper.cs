using System.IO;

namespace AppServices
{
	/// <summary>
	/// File operations that create the target directory when it is missing.
	/// </summary>
	public static class FileHelper
	{
		public static bool FileExists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>Deletes the file when it exists.</summary>
		public static void DeleteFile(string path)
		{
			if (File.Exists(path))
				File.Delete(path);
		}

		public static byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		public static void WriteAllBytes(string path, byte[] data)
		{
			CreateDirectoryFor(path);
			File.WriteAllBytes(path, data);
		}

		/// <summary>Copies a file, replacing the target.</summary>
		public static void QOHePTffSV(string sourcePath, string targetPath)
		{
			CreateDirectoryFor(targetPath);
			File.Copy(sourcePath, targetPath, true);
		}

		private static void CreateDirectoryFor(string path)
		{
			var directory = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(directory))
				Directory.CreateDirectory(directory);
		}
	}
}
