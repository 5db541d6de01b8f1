/*
 * Exposes localized text for several plugins as static methods grouped in nested static classes,
 * and each method passes one fixed dotted key to LocalizationStore.GetInstance().GetString and
 * returns the result. Nothing is cached here, so every call asks for the store and looks the key
 * up again, and callers get whatever the store returns at that moment. The class nesting mostly
 * mirrors the key path: ZkBioSecurity under IntegrationKeys maps to the
 * Plugins.Integration.ZkBioSecurity prefix. Class names add a Keys suffix and some segments are
 * renamed. There is no shared state and no required call order.
 */
namespace Localization
{
	public static partial class PluginStrings
	{
		public static partial class IntegrationKeys
		{
			public static partial class ZkBioSecurity
			{
				public static partial class EventKeys
				{
					public static partial class UnifiedLog
					{
						/// <summary>
						/// UnifiedLog sits inside four partial classes. Its key path drops the Keys
						/// suffix and turns EventKeys into Events, giving
						/// Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.Reader. The partial
						/// modifier on each enclosing class lets other declarations of the same
						/// classes add members under these names.
						/// </summary>
						public static string Reader()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.Reader");
						}

						public static string UserName()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.UserName");
						}
					}
				}

				/// <summary>
				/// Unlike its sibling EventKeys, this class is not partial, so all of its members
				/// live in this one declaration. Its segment becomes EventTypes in the key.
				/// </summary>
				public static class EventTypeKeys
				{

					/// <summary>
					/// The method has no fallback text of its own, so what comes back for a key the
					/// store lacks depends entirely on GetString.
					/// </summary>
					public static string Unknown()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.EventTypes.Unknown");
					}
				}

				public static class SettingsKeys
				{

					/// <summary>
					/// The two class levels SettingsKeys and ChannelSettingsKeys become the key
					/// segments Settings.ChannelSettings. The literal is not derived from the class
					/// names, so moving a method to another class does not change the key it reads.
					/// </summary>
					public static class ChannelSettingsKeys
					{
						public static string AllObjectsRootSectionName()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Settings.ChannelSettings.AllObjectsRootSectionName");
						}

						public static string DevicesTreeSectionName()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Settings.ChannelSettings.DevicesTreeSectionName");
						}

						public static string DoorsTreeSectionName()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Settings.ChannelSettings.DoorsTreeSectionName");
						}

						public static string ReadersTreeSectionName()
						{
							return LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Settings.ChannelSettings.ReadersTreeSectionName");
						}
					}
				}
			}
		}

		/// <summary>
		/// The outer PluginStrings level matches the Plugins prefix that every key here starts
		/// with, so this group reads keys under Plugins.InteractiveSearch.
		/// </summary>
		public static class InteractiveSearchKeys
		{
			public static string Item()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Item");
			}

			public static string OtherCategories()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.OtherCategories");
			}

			public static string ScreenShotDownloadingError()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.ScreenShotDownloadingError");
			}

			/// <summary>
			/// SearchFilterKeys maps to the Filters segment, not SearchFilters, so the keys are
			/// found under Plugins.InteractiveSearch.Filters.
			/// </summary>
			public static class SearchFilterKeys
			{

				public static string AnimalCategory()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.AnimalCategory");
				}

				/// <summary>
				/// Both the method and the key read CrossLine here. The hint method and
				/// LineCrossSearch below use the order LineCross, so neither word order can be
				/// assumed when searching for a key.
				/// </summary>
				public static string EnableCrossLineSearch()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.EnableCrossLineSearch");
				}

				public static string EnableLineCrossSearchHint()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.EnableLineCrossSearchHint");
				}

				public static string EnablePositionSearch()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.EnablePositionSearch");
				}

				public static string EnablePositionSearchHint()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.EnablePositionSearchHint");
				}

				public static string LineCrossSearch()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.LineCrossSearch");
				}

				public static string PositionSearch()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.PositionSearch");
				}

				public static string SearchSettingApplyButton()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.InteractiveSearch.Filters.SearchSettingApplyButton");
				}
			}
		}

		/// <summary>
		/// Like every group here, these methods take no arguments and return the looked-up string
		/// unchanged, so any formatting of the text is left to the caller.
		/// </summary>
		public static class MaskDetectionKeys
		{
			public static string DetectorTitle()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MaskDetection.DetectorTitle");
			}

			public static string EnableCounterReset()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MaskDetection.EnableCounterReset");
			}

			public static string NoMask()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MaskDetection.NoMask");
			}

			public static string ShowObjRects()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MaskDetection.ShowObjRects");
			}

			public static string ViolationTitle()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MaskDetection.ViolationTitle");
			}
		}

		public static class MotionBlurKeys
		{
			/// <summary>
			/// The five Blur levels appear in name order: High, Low, Max, Medium, Min. Every group
			/// here keeps its members in this ordinal name order.
			/// </summary>
			public static string BlurHigh()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.BlurHigh");
			}

			public static string BlurLow()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.BlurLow");
			}

			public static string BlurMax()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.BlurMax");
			}

			public static string BlurMedium()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.BlurMedium");
			}

			public static string BlurMin()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.BlurMin");
			}

			public static string DisplayBlur()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.DisplayBlur");
			}

			public static string FactorOfBlur()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.FactorOfBlur");
			}

			/// <summary>
			/// MotionBlurKeys.PluginName and ShelfFullnessKeys.PluginName share a method name but
			/// read different keys, so calls must be qualified by the enclosing class.
			/// </summary>
			public static string PluginName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.PluginName");
			}
		}

		public static class PeopleCountingKeys
		{
			/// <summary>
			/// These two keys sit directly under Plugins.PeopleCounting. The nested classes below
			/// add a GUI segment and then a Report segment.
			/// </summary>
			public static string ZoneAlertMessage()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.ZoneAlertMessage");
			}

			public static string ZoneAlertPassedMessage()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.ZoneAlertPassedMessage");
			}

			/// <summary>
			/// PeopleCountingGuiKeys maps to the GUI segment. Its nested report class comes after
			/// its own four methods, so report keys sit two class levels below PeopleCountingKeys,
			/// under Plugins.PeopleCounting.GUI.Report.
			/// </summary>
			public static class PeopleCountingGuiKeys
			{
				public static string EmptyIntervalError()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.EmptyIntervalError");
				}

				public static string IntervalLessThanReportPeriodError()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.IntervalLessThanReportPeriodError");
				}

				public static string IntervalMoreThanReportPeriodError()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.IntervalMoreThanReportPeriodError");
				}

				public static string ValueError()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.ValueError");
				}
				public static class PeopleCountingReportKeys
				{
					public static string AllCharts()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.AllCharts");
					}

					public static string ChartType()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.ChartType");
					}

					public static string CountChart()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.CountChart");
					}

					public static string EnterSeries()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.EnterSeries");
					}

					public static string ExitSeries()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.ExitSeries");
					}

					/// <summary>
					/// The Lower suffix is part of the key text itself. For example,
					/// ForChannelsLower reads Plugins.PeopleCounting.GUI.Report.ForChannelsLower.
					/// </summary>
					public static string ForChannelsLower()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.ForChannelsLower");
					}

					public static string FromLower()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.FromLower");
					}

					public static string InsideChartLabel()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.InsideChartLabel");
					}

					public static string InsideSeries()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.InsideSeries");
					}

					public static string NumberOfPeoplePassedFrom()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.NumberOfPeoplePassedFrom");
					}

					public static string PeopleTotalDetailed()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.PeopleTotalDetailed");
					}

					/// <summary>
					/// This has the same method name as QueueCounterReportKeys.ShortName but reads
					/// a different key under PeopleCounting, so the two strings are looked up and
					/// translated separately.
					/// </summary>
					public static string ShortName()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.ShortName");
					}

					public static string Time()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.Time");
					}

					/// <summary>
					/// This static, argument-free method belongs to this class and does not clash
					/// with string.ToLower. Ordinal order puts it before Total because uppercase L
					/// sorts below lowercase t.
					/// </summary>
					public static string ToLower()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.ToLower");
					}

					public static string Total()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting.GUI.Report.Total");
					}
				}
			}
		}

		public static class PeopleCounting3DKeys
		{
			public static string DmConnectionLost()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.DmConnectionLost");
			}

			/// <summary>
			/// The eight H methods differ only in their number, which runs from 100 to 170 in steps
			/// of 10. Each reads the key of the same name under Plugins.PeopleCounting3D.
			/// </summary>
			public static string H100cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H100cm");
			}

			public static string H110cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H110cm");
			}

			public static string H120cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H120cm");
			}

			public static string H130cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H130cm");
			}

			public static string H140cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H140cm");
			}

			public static string H150cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H150cm");
			}

			public static string H160cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H160cm");
			}

			public static string H170cm()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.H170cm");
			}

			/// <summary>
			/// The method is named PcPerseePluginName but reads the key Pc3DPerseePluginName, so
			/// the key cannot be found by searching for the method name.
			/// </summary>
			public static string PcPerseePluginName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.Pc3DPerseePluginName");
			}

			public static string ShowContours()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.ShowContours");
			}

			public static string ShowLine()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.ShowLine");
			}

			public static string ShowTrajectories()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.PeopleCounting3D.ShowTrajectories");
			}
		}

		/// <summary>
		/// This group holds plugin-level keys directly and nests GUI and Report classes below them.
		/// That gives three key depths: Plugins.QueueCounter, Plugins.QueueCounter.GUI and
		/// Plugins.QueueCounter.GUI.Report.
		/// </summary>
		public static class QueueCounterKeys
		{

			public static string AlertMessage()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.AlertMessage");
			}

			/// <summary>
			/// The trailing 2 is part of both the method name and the key
			/// Plugins.QueueCounter.ConfToolTip2.
			/// </summary>
			public static string ConfToolTip2()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.ConfToolTip2");
			}

			public static string Expert()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.Expert");
			}

			public static string HumanSize()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.HumanSize");
			}

			public static string Params()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.Params");
			}

			public static string QueueCountAlertEventName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.QueueCountAlertEventName");
			}

			public static string QueueCountAlertEventNameComment()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.QueueCountAlertEventNameComment");
			}

			public static string QueueCounterPluginName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.QueueCounterPluginName");
			}

			public static string QueueCountEventName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.QueueCountEventName");
			}

			public static string ShowObjContours()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.ShowObjContours");
			}

			public static string ShowQueues()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.ShowQueues");
			}

			public static string Simple()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.Simple");
			}
			public static string Training()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.Training");
			}

			public static class QueueCounterGuiKeys
			{
				public static string AverageCount()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.AverageCount");
				}

				public static string EmptyZoneWarningMessage()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.EmptyZoneWarningMessage");
				}

				/// <summary>
				/// The interval keys here are Interval10Sec through Interval60Sec under
				/// Plugins.QueueCounter.GUI. They are separate from the ShelfFullness CheckInterval
				/// keys, which also include a 5Sec entry.
				/// </summary>
				public static string Interval10Sec()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Interval10Sec");
				}

				public static string Interval15Sec()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Interval15Sec");
				}

				public static string Interval30Sec()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Interval30Sec");
				}

				public static string Interval60Sec()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Interval60Sec");
				}

				public static string PeopleCount()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.PeopleCount");
				}

				/// <summary>
				/// The sensitivity levels follow ordinal name order High, Low, Max, Med, Min, the
				/// same pattern as the MotionBlur levels.
				/// </summary>
				public static string SensitivityHigh()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.SensitivityHigh");
				}

				public static string SensitivityLow()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.SensitivityLow");
				}

				public static string SensitivityMax()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.SensitivityMax");
				}

				public static string SensitivityMed()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.SensitivityMed");
				}

				public static string SensitivityMin()
				{
					return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.SensitivityMin");
				}

				/// <summary>
				/// Report keys sit under Plugins.QueueCounter.GUI.Report. From and To here are
				/// different keys from FromLower and ToLower in the people-counting report.
				/// </summary>
				public static class QueueCounterReportKeys
				{

					public static string AggregatedData()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.AggregatedData");
					}

					public static string From()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.From");
					}

					public static string MaximumCount()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.MaximumCount");
					}

					/// <summary>
					/// The method is spelled NewStringId, but the key it reads ends in NewStringID
					/// with uppercase ID, so the literal differs in case from the method name.
					/// </summary>
					public static string NewStringId()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.NewStringID");
					}

					public static string ShortName()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.ShortName");
					}

					public static string To()
					{
						return LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.GUI.Report.To");
					}
				}
			}
		}

		/// <summary>
		/// RayPluginKeys has a single member and is not partial, so any further RayPlugin key has
		/// to be added to this declaration.
		/// </summary>
		public static class RayPluginKeys
		{
			public static string AutoPlate()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.RayPlugin.AutoPlate");
			}
		}

		public static partial class ShelfFullnessKeys
		{
			/// <summary>
			/// Like IntegrationKeys, and unlike the other groups at this level, ShelfFullnessKeys
			/// is declared partial, so its members may be spread across declarations. These methods
			/// read keys under Plugins.ShelfFullness.
			/// </summary>
			public static string AlwaysFullShelf()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.AlwaysFullShelf");
			}

			public static string Camera()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Camera");
			}

			public static string CheckInterval10Sec()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.CheckInterval10Sec");
			}

			public static string CheckInterval15Sec()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.CheckInterval15Sec");
			}

			public static string CheckInterval30Sec()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.CheckInterval30Sec");
			}

			/// <summary>
			/// CheckInterval5Sec comes after CheckInterval30Sec because names are compared
			/// character by character. The character 5 sorts after 3 and before 6, so this method
			/// lands between 30Sec and 60Sec.
			/// </summary>
			public static string CheckInterval5Sec()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.CheckInterval5Sec");
			}

			public static string CheckInterval60Sec()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.CheckInterval60Sec");
			}

			public static string DetectionZone()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.DetectionZone");
			}

			/// <summary>
			/// EmptyShelfImageError and EmptyShelfNotSetError are separate keys. Each method
			/// returns only its own text, and the caller decides which one applies.
			/// </summary>
			public static string EmptyShelfImageError()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.EmptyShelfImageError");
			}

			public static string EmptyShelfNotSetError()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.EmptyShelfNotSetError");
			}

			public static string Fullness()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Fullness");
			}

			/// <summary>
			/// As with every method here, the key is a fixed literal. Renaming this method or its
			/// class leaves the lookup unchanged, and changing the key means editing this string.
			/// </summary>
			public static string PluginName()
			{
				return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.PluginName");
			}
		}
	}
}
