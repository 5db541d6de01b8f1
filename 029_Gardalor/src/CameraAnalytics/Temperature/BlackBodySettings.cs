/*
 * Serializable black body calibration for thermal measurement: a hot spot point, a rectangle
 * giving the black body area, and the temperature that area is expected to show.
 */
using System;



namespace Gardalor.CameraAnalytics.Temperature
{
    [Serializable]
    public class BlackBodySettings
    {
		public int MaxHotSpotXCoordinate { get; set; }

		public int MaxHotSpotYCoordinate { get; set; }

		public int BlackBodyAreaXCoordinate { get; set; }

		public int BlackBodyAreaYCoordinate { get; set; }

		public int BlackBodyAreaWidth { get; set; }

		public int BlackBodyAreaHeight { get; set; }

		public float ExpectedBlackBodyTemperatureCelsius { get; set; }

		public override bool Equals(object obj)
		{
			var dbObject = obj as BlackBodySettings;
			if (dbObject == null)
			{
				return false;
			}

			// Integer fields must match exactly, while the two temperatures count as equal when
			// they differ by less than 0.1 degree: 36.5 against 36.55 is equal, but 36.5 against
			// 36.7 is not. Any object that is not a BlackBodySettings, null included, gives false.
			return dbObject.MaxHotSpotXCoordinate == MaxHotSpotXCoordinate &&
				dbObject.MaxHotSpotYCoordinate == MaxHotSpotYCoordinate &&
				dbObject.BlackBodyAreaXCoordinate == BlackBodyAreaXCoordinate &&
				dbObject.BlackBodyAreaYCoordinate == BlackBodyAreaYCoordinate &&
				dbObject.BlackBodyAreaWidth == BlackBodyAreaWidth &&
				dbObject.BlackBodyAreaHeight == BlackBodyAreaHeight &&
				Math.Abs(dbObject.ExpectedBlackBodyTemperatureCelsius - ExpectedBlackBodyTemperatureCelsius) < 0.1;
		}
	}
}
