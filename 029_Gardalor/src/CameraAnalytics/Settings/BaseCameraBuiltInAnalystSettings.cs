/*
 * Serializable settings for analysts built into a camera: a base record with an Id, a localizable
 * name and an enabled flag, an array holder for a set of them, and a thermal subtype that adds a
 * face temperature limit and black body calibration.
 */
using System;
using Gardalor.CameraAnalytics.Temperature;


namespace Gardalor.CameraAnalytics.Settings
{
	[Serializable]
	public class BaseCameraBuiltInAnalystSettings
	{
		public Guid Id { get; set; }

		public string LocalizableName { get; set; }

		public bool IsAnalystEnabled { get; set; }
	}

	[Serializable]
	public class CameraBuiltInAnalystSettingsHolder
	{
		public BaseCameraBuiltInAnalystSettings[] CameraBuiltInAnalystsSettings;
	}

	[Serializable]
	public class ThermalMeasurementSettings : BaseCameraBuiltInAnalystSettings
	{
		public float CameraMaxFaceTemperatureDegreesCelsiusSetting { get; set; }

		public BlackBodySettings BlackBodySettings { get; set; }
	}
}
