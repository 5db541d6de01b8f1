/*
 * Lists the check intervals a zone can pick. Each Description holds a localization key, and
 * SettingsConverter.CheckIntervalToSeconds maps the members to 5, 10, 15, 30 or 60 seconds.
 */
using System.ComponentModel;

namespace ShelfFullness.Common
{
	public enum CheckInterval
	{
		[Description("Plugins.ShelfFullness.CheckInterval5Sec")]
		CheckInterval5Sec,
		[Description("Plugins.ShelfFullness.CheckInterval10Sec")]
		CheckInterval10Sec,
		[Description("Plugins.ShelfFullness.CheckInterval15Sec")]
		CheckInterval15Sec,
		[Description("Plugins.ShelfFullness.CheckInterval30Sec")]
		CheckInterval30Sec,
		[Description("Plugins.ShelfFullness.CheckInterval60Sec")]
		CheckInterval60Sec
	}
}
