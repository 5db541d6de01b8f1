/*
 * Extracts a motion on/off verdict from text holding a Name="State", "IsMotion" or "motion"
 * attribute followed by Value="...", returning null when none is found.
 */
using System;
using System.Text.RegularExpressions;

namespace Mp4Boxes
{
	public static class MotionStateParser
	{
		public static bool? ParseMotionState(string text)
		{
			if (StringHelper.Contains(text, "Motion"))
			{
				var match = Regex.Match(text, "Name=(\"State\"|\"IsMotion\"|\"motion\")\\s*Value=\"(?<value>\\w+)\"", RegexOptions.IgnoreCase);
				if (match.Success)
				{
					var json = match.Groups["value"].Value;

					if (string.IsNullOrEmpty(json))
						return null;

					bool bResult;
					// Value "true" gives true, "0" gives false and "3" gives true; any other word,
					// such as "on", gives null.
					if (bool.TryParse(json, out bResult))
						return bResult;

					int iResult;
					if (int.TryParse(json, out iResult))
						return (iResult > 0);

					return null;
				}
			}
			return null;
		}

	}
}
