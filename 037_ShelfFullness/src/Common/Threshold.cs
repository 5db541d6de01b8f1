/*
 * Lists emptiness thresholds, which SettingsConverter.ThresholdToPercent maps to 20, 40, 60 or 80
 * percent.
 */
using System.ComponentModel;

namespace ShelfFullness.Common
{
	public enum Threshold
	{
		[Description("Plugins.ShelfFullness.Threshold20")]
		Threshold20,
		[Description("Plugins.ShelfFullness.Threshold40")]
		Threshold40,
		[Description("Plugins.ShelfFullness.Threshold60")]
		Threshold60,
		[Description("Plugins.ShelfFullness.Threshold80")]
		Threshold80
	}
}
