/*
 * Legacy settings format: AnalystSettings holds a scene type and a collection of zones, each
 * AodZone pairing a ZoneBase with per-zone ZoneAnalystSettings. The per-zone setters clamp every
 * value against its partner, so alarm and warning times, and minimum and maximum width and height
 * coefficients, stay ordered and within fixed limits. The default and copy paths write fields
 * directly and skip those checks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using PluginContracts;
using LocalizedTexts;

namespace AbandonedObjectDetection
{
	[Serializable]
	[PluginType]
	class AnalystSettings
	{
		private AnalystSettings()
		{}

		internal AnalystSettings(AnalystSettings oldSettings)
		{
            // Null input falls back to a fresh default instance.
            if (oldSettings == null)
                oldSettings = DefaultSettings();
            // The zone collection is shared by reference, so changes to it show in both instances.
            _zonesWithSettings = oldSettings._zonesWithSettings;
            _sceneType = oldSettings._sceneType;
		}

		internal ObservableCollection<AodZone> ZonesWithSettings
		{
			get { return _zonesWithSettings; }
			set { _zonesWithSettings = value; }
		}

		[OptionalField]
		private SceneType _sceneType;

		/// <summary>
		/// Runs after binary deserialization; a stream without the optional scene type field ends
		/// with Indoor.
		/// </summary>
		[OnDeserialized()]
		void OnDeserializedMethod(StreamingContext context)
		{
			if (_sceneType == 0)
				_sceneType = SceneType.Indoor;
		}

		private ObservableCollection<AodZone> _zonesWithSettings;

		internal static AnalystSettings DefaultSettings()
		{
			return new AnalystSettings
				{
					_sceneType = SceneType.Indoor,
					_zonesWithSettings = new ObservableCollection<AodZone> {new AodZone(ZoneAnalystSettings.DefaultSettings())}
				};
		}
	}

	[Serializable]
	[PluginType]
	class AodZone
	{
		internal AodZone()
		{
			// The default zone name is the localized default name followed by " 1".
			Base = new GUISDK.ZoneBase { Name = $"{Strings.ZoneNames.DefaultZoneName()} 1" };
			SetStandartParameters();
		}

		internal AodZone(ZoneAnalystSettings zoneAnalystSettings)
		{
			Base = new GUISDK.ZoneBase { Name = $"{Strings.ZoneNames.DefaultZoneName()} 1" };
			ZoneSettings = zoneAnalystSettings;
		}

		internal AodZone(GUISDK.ZoneBase zoneBase, ZoneAnalystSettings zoneAnalystSettings)
		{
			ZoneSettings = zoneAnalystSettings;
			Base = zoneBase;
		}
		public ZoneAnalystSettings ZoneSettings ;
		public GUISDK.ZoneBase Base;

		private void SetStandartParameters()
		{
			ZoneSettings = ZoneAnalystSettings.DefaultSettings();
		}
	}

	[Serializable]
	[PluginType]
	class ZoneAnalystSettings
	{
		private ZoneAnalystSettings()
		{
		}

		internal ZoneAnalystSettings(ZoneAnalystSettings oldSettings)
		{
            if (oldSettings == null)
                oldSettings = DefaultSettings();
			_zoneAnalystMode = oldSettings._zoneAnalystMode;
			// Keeps only hours, minutes and seconds, so days and fractions of a second are
			// dropped: 1 day 0:01:30.5 becomes 0:01:30.
			_warningTime = new TimeSpan(oldSettings._warningTime.Hours, oldSettings._warningTime.Minutes, oldSettings._warningTime.Seconds);
            _alarmTime = new TimeSpan(oldSettings._alarmTime.Hours, oldSettings._alarmTime.Minutes, oldSettings._alarmTime.Seconds);
			_minObjectWidthKoef = oldSettings._minObjectWidthKoef;
			_minObjectHeightKoef = oldSettings._minObjectHeightKoef;
			_maxObjectWidthKoef = oldSettings._maxObjectWidthKoef;
			_maxObjectHeightKoef = oldSettings._maxObjectHeightKoef;
		}

		internal TimeSpan AlarmTime
		{
			get => _alarmTime;
		    // The upper bound is MaxDetectionTime (2 h); the lower bound is the warning time in
		    // WithWarning mode, otherwise MinDetectionTime (1 min). In OnlyAlert mode 30 s becomes
		    // 1 min and 3 h becomes 2 h.
		    set => _alarmTime = SetValue(value, _zoneAnalystMode == ZoneAnalystMode.WithWarning ? _warningTime : MinDetectionTime, MaxDetectionTime);
		}

		internal TimeSpan WarningTime
		{
			get => _warningTime;
		    // Bounded above by the current alarm time, so assigning a warning before raising the
		    // alarm time can cut it short.
		    set => _warningTime = SetValue(value, MinDetectionTime, _alarmTime);
		}

		internal double MinObjectWidthKoef
		{
			get => _minObjectWidthKoef;
		    // Lower limit 0.03, upper limit the current maximum width; 0.01 becomes 0.03.
		    set => _minObjectWidthKoef = SetValue(value, 0.03, _maxObjectWidthKoef);
		}

		internal double MinObjectHeightKoef
		{
			get => _minObjectHeightKoef;
		    set => _minObjectHeightKoef = SetValue(value, 0.03, _maxObjectHeightKoef);
		}

		internal double MaxObjectWidthKoef
		{
			get => _maxObjectWidthKoef;
		    // Upper limit 0.9, lower limit the current minimum width.
		    set => _maxObjectWidthKoef = SetValue(value, _minObjectWidthKoef, 0.9);
		}

		internal double MaxObjectHeightKoef
		{
			get => _maxObjectHeightKoef;
		    set => _maxObjectHeightKoef = SetValue(value, _minObjectHeightKoef, 0.9);
		}

		/// <summary>
		/// The upper bound is tested first, so if minVal exceeds maxVal, a value above maxVal
		/// returns maxVal while one below minVal returns minVal.
		/// </summary>
		private static TimeSpan SetValue(TimeSpan proposalVal, TimeSpan minVal, TimeSpan maxVal)
		{
			if (proposalVal > maxVal)
				return maxVal;
			return proposalVal < minVal ? minVal : proposalVal;
		}

		private static double SetValue(double proposalVal, double minVal, double maxVal)
		{
			if (proposalVal > maxVal)
				return maxVal;
			return proposalVal < minVal ? minVal : proposalVal;
		}

		internal static ZoneAnalystSettings DefaultSettings()
		{
			// Fields are set directly, bypassing the clamping setters.
			return new ZoneAnalystSettings
			{
				_zoneAnalystMode = ZoneAnalystMode.OnlyAlert,
				_warningTime = new TimeSpan(0, 1, 0),
                _alarmTime = new TimeSpan(0, 1, 30),
                _minObjectWidthKoef = 0.04,
				_minObjectHeightKoef = 0.05,
				_maxObjectWidthKoef = 0.6,
				_maxObjectHeightKoef = 0.6
			};
		}

		private TimeSpan _alarmTime;
		public TimeSpan MaxDetectionTime = new TimeSpan(2, 0, 0);
		public TimeSpan MinDetectionTime = new TimeSpan(0, 1, 0);
		private double _maxObjectHeightKoef;
		private double _maxObjectWidthKoef;
		private double _minObjectHeightKoef;
		private double _minObjectWidthKoef;
		private TimeSpan _warningTime;
		private ZoneAnalystMode _zoneAnalystMode;
	}

	enum SceneType
	{
		[Description("Plugins.AbandonedObjectDetector.IndoorSceneType")]
		Indoor = 0,

		[Description("Plugins.AbandonedObjectDetector.OutdoorSceneType")]
		Outdoor = 1
	}

	enum ZoneAnalystMode
	{
		OnlyAlert = 0,
		WithWarning = 1
	}
}
