/*
 * Parses a UTC timestamp from a file name, using the text after the first underscore and ignoring
 * the extension and anything after the first dot.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;

namespace FtpFileSync
{
	static class FileNameDateParser
	{
		public static DateTime ParseFileDate(string fileName)
		{
			var name = Path.GetFileNameWithoutExtension(fileName);
			name = name.Split('.').First();

			// With no underscore, IndexOf returns -1, so the whole name is parsed.
			var separator = name.IndexOf('_');
			return DateTime.ParseExact(name.Substring(separator + 1, name.Length - (separator + 1)), "yyyy-MM-dd_HH_mm_ss_fff",
				CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		}
	}
}
