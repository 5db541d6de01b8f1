/*
 * Returns localized display strings through static methods grouped in nested classes. Each method
 * passes one fixed dotted key to LocalizationStore.GetInstance().GetString and returns the result
 * unchanged. The nesting tracks the key. For example,
 * HeatMapKeys.HeatMapGuiKeys.HeatMapReportKeys.ToolTip1 looks up
 * "Plugins.HeatMaps.GUI.Report.ToolTip1", though class names are not always the key segments
 * themselves. Nothing is cached, so every call goes back to the store and gets whatever it returns
 * at that moment. The classes share no state, and the only ordering need is that the store can
 * answer by the time an accessor is called.
 */
using System;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Localization
{
	public static partial class PluginStrings
	{
		public static partial class HardHatDetection
		{
			/// <summary>
			/// Every HardHatDetection key is "Plugins.HardHatDetection." followed by the method
			/// name verbatim, so this returns the entry
			/// "Plugins.HardHatDetection.LineTemplateName". SpecialName flags the member for tools
			/// that honour that attribute; it does not alter the lookup or the returned text.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String LineTemplateName() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.LineTemplateName");
			/// <summary>
			/// The key keeps the casing "NoHardhat" exactly as written. Renaming the method leaves
			/// the key string untouched, so the method name and the resource entry must be kept in
			/// step by hand.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String NoHardhat() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.NoHardhat");
			/// <summary>
			/// Each accessor is a method, not a cached field, so each call performs a new lookup. A
			/// caller that stores the returned string keeps that text even if the store later
			/// returns something different.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String NoSafetyVest() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.NoSafetyVest");
			/// <summary>
			/// ShowAlertZones and the next accessor share the same prefix. A new HardHatDetection
			/// string follows the same pattern: a new method whose name becomes the last key
			/// segment.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ShowAlertZones() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ShowAlertZones");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ShowObjRects() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ShowObjRects");
			/// <summary>
			/// ViolationTitle and ViolationType are separate keys, so changing the text behind one
			/// never affects the other.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ViolationTitle() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ViolationTitle");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ViolationType() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ViolationType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String WorkwearMissing() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.WorkwearMissing");
			/// <summary>
			/// ZoneTemplateName pairs with LineTemplateName above. Both are plain lookups, and no
			/// template is built or filled in here.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ZoneTemplateName() => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ZoneTemplateName");
		}
	
		/// <summary>
		/// The class is named HeatMapKeys, but its keys start with "Plugins.HeatMaps.", so the
		/// class name is not a key segment. It is not partial, so all of its accessors and nested
		/// classes are declared in this one block.
		/// </summary>
		public static class HeatMapKeys
		{
			/// <summary>
			/// ActivityPercentage resolves to "Plugins.HeatMaps.ActivityPercentage". Any number
			/// shown beside the text is supplied by the caller, not by this method.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ActivityPercentage() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ActivityPercentage");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String AddChannelOnPlanNotice() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.AddChannelOnPlanNotice");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String AllChannelsOnOnePlan() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.AllChannelsOnOnePlan");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String AutoSaveHeatMapsOnPlan() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.AutoSaveHeatMapsOnPlan");
			/// <summary>
			/// Only the message text is returned; nothing here compares a begin time with a finish
			/// time. The caller decides when this message applies.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String BeginTimeMoreThanFinishTime() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.BeginTimeMoreThanFinishTime");
			/// <summary>
			/// BlueGreenYellowRedColorType and CSBlueGreenYellowRed further down read two different
			/// keys, so each entry must exist in the store on its own.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String BlueGreenYellowRedColorType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.BlueGreenYellowRedColorType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String BlueRedColorType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.BlueRedColorType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ChannelsPreview() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ChannelsPreview");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ColorLegendName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ColorLegendName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ColorScheme() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ColorScheme");
			/// <summary>
			/// The CS-prefixed accessors keep "CS" as part of the key, giving
			/// "Plugins.HeatMaps.CSBlueGreenYellowRed". The prefix is used as it stands.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String CSBlueGreenYellowRed() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.CSBlueGreenYellowRed");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String CSBlueRed() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.CSBlueRed");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String CSVioletYellow() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.CSVioletYellow");
			/// <summary>
			/// A method of the same name in HeatMapReportKeys reads
			/// "Plugins.HeatMaps.GUI.Report.DaysOfWeek" instead. Which text a caller gets depends
			/// on the class it names, not the method name alone.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String DaysOfWeek() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.DaysOfWeek");
			/// <summary>
			/// FailedToOpenFile and FailedToSaveFile return message text only; no file is touched
			/// by these accessors.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String FailedToOpenFile() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.FailedToOpenFile");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String FailedToSaveFile() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.FailedToSaveFile");
			/// <summary>
			/// From here maps to "Plugins.HeatMaps.From", distinct from HeatMapReportKeys.From,
			/// which maps under "GUI.Report".
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String From() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.From");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String GreyScaleColorType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GreyScaleColorType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeaderName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeaderName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapAdditionalSettingsName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapAdditionalSettingsName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapBriefDescriptionText() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapBriefDescriptionText");
			/// <summary>
			/// The returned message performs no channel count check itself. Any condition for
			/// showing it sits with the caller.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapOneChannelNeedMessage() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapOneChannelNeedMessage");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapOnScreenMessage() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapOnScreenMessage");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapPluginName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapPluginName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapRegularReportName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapRegularReportName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapReportWindowTitle() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapReportWindowTitle");
			/// <summary>
			/// HeatMapScaleType also exists in HeatMapReportKeys under the "GUI.Report" prefix, so
			/// the two can hold different wording.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapScaleType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapScaleType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HeatMapWrongRequestSettings() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HeatMapWrongRequestSettings");
			/// <summary>
			/// Hours, HoursFrom and HoursTo are three separate keys under the same prefix. Each is
			/// fetched independently on every call.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String Hours() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.Hours");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HoursFrom() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HoursFrom");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String HoursTo() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.HoursTo");
			/// <summary>
			/// LogarithmicScaleName, ScaleLogarithmic, ScLog and UseLogarithmicScale are four
			/// different keys, so editing one translation leaves the other three unchanged.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String LogarithmicScaleName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.LogarithmicScaleName");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String NoData() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.NoData");
			/// <summary>
			/// NormModeSpace and NormModeTime are lookups only. WrongNormMode near the end of the
			/// class is another separate entry, with no logic linking them here.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String NormModeSpace() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.NormModeSpace");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String NormModeTime() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.NormModeTime");
			/// <summary>
			/// The Opacity-prefixed accessors and the shorter Op-prefixed ones further down read
			/// different keys. For example, OpacityHigh and OpHigh resolve to
			/// "Plugins.HeatMaps.OpacityHigh" and "Plugins.HeatMaps.OpHigh".
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpacityHigh() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpacityHigh");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpacityLow() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpacityLow");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpacityMedium() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpacityMedium");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpacityType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpacityType");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpHigh() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpHigh");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpLow() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpLow");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String OpMedium() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.OpMedium");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String Period() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.Period");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String SaveHeatMapsOnPlanBtn() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.SaveHeatMapsOnPlanBtn");
			/// <summary>
			/// ScaleExponential, ScaleLinear and ScaleLogarithmic are distinct from ScExp, ScLin
			/// and ScLog below, giving six separate scale entries.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScaleExponential() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScaleExponential");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScaleLinear() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScaleLinear");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScaleLogarithmic() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScaleLogarithmic");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScExp() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScExp");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScLin() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScLin");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ScLog() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ScLog");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ShowHeatMapMenuItem() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ShowHeatMapMenuItem");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String ShowMapTimeStep() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.ShowMapTimeStep");
			/// <summary>
			/// The key keeps the method name's spelling, "UnsuccessCreateHeatMapToSaveOnPlan", so
			/// the store entry must use that exact spelling to be found.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String UnsuccessCreateHeatMapToSaveOnPlan() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.UnsuccessCreateHeatMapToSaveOnPlan");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String UseLogarithmicScale() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.UseLogarithmicScale");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String VioletYellowColorType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.VioletYellowColorType");
			/// <summary>
			/// WarnNoArchive, WarnNoData and WarnWrongTime return text only; the conditions they
			/// describe are not checked here.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String WarnNoArchive() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.WarnNoArchive");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String WarnNoData() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.WarnNoData");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String WarnWrongTime() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.WarnWrongTime");
			[System.Runtime.CompilerServices.SpecialName]
			public static System.String WrongNormMode() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.WrongNormMode");
			/// <summary>
			/// Nested inside HeatMapKeys, so callers write HeatMapKeys.HeatMapGuiKeys.X, and the
			/// prefix grows to "Plugins.HeatMaps.GUI.". Moving the class would change how callers
			/// reach it, but not its key strings.
			/// </summary>
			public static class HeatMapGuiKeys
			{
				/// <summary>
				/// The digits and unit are part of the key, as in
				/// "Plugins.HeatMaps.GUI.Decay10Min". No duration is computed or parsed; only the
				/// label text comes back.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay10Min() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay10Min");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay10Sec() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay10Sec");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay1Hour() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay1Hour");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay1Min() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay1Min");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay30Min() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay30Min");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay30Sec() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay30Sec");
				/// <summary>
				/// Decay5Min and Decay5Sec differ only in the unit suffix, so mixing them up
				/// returns the wrong label with no error raised here.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay5Min() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay5Min");
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String Decay5Sec() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Decay5Sec");

				/// <summary>
				/// Two levels below HeatMapKeys, this class adds "GUI.Report." to the prefix. For
				/// example, ShortName resolves to "Plugins.HeatMaps.GUI.Report.ShortName".
				/// </summary>
				public static class HeatMapReportKeys
				{
					/// <summary>
					/// ColorLegendName here is a different key from HeatMapKeys.ColorLegendName,
					/// even though the method names are identical.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ColorLegendName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ColorLegendName");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String DaysOfWeek() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.DaysOfWeek");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String From() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.From");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String GroupTime() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.GroupTime");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String HeaderName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.HeaderName");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String HeatMapScaleType() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.HeatMapScaleType");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String HeatMapShortText() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.HeatMapShortText");
					/// <summary>
					/// The trailing digit is part of the key. HeatMapText1 reads
					/// "Plugins.HeatMaps.GUI.Report.HeatMapText1" and stands on its own entry.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String HeatMapText1() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.HeatMapText1");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String Hours() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.Hours");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String HoursTo() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.HoursTo");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String LogarithmicScaleName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.LogarithmicScaleName");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ShortName() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ShortName");
					/// <summary>
					/// ToolTip1 to ToolTip4 are four independent keys. The number selects the entry
					/// and has no arithmetic meaning in this code.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ToolTip1() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ToolTip1");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ToolTip2() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ToolTip2");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ToolTip3() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ToolTip3");
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ToolTip4() => LocalizationStore.GetInstance().GetString("Plugins.HeatMaps.GUI.Report.ToolTip4");
				}
			}
		}
	
		public static partial class IntegrationKeys
		{
	
			/// <summary>
			/// Integration keys start with "Plugins.Integration.", and this class adds "Biostar2".
			/// The "Keys" suffix in class names never appears in the key strings.
			/// </summary>
			public static class Biostar2Keys
			{
	
				/// <summary>
				/// This class maps to the key segment "Events", not "EventKeys".
				/// </summary>
				public static class Biostar2EventKeys
				{
					/// <summary>
					/// EventName sits directly under the events prefix and resolves to
					/// "Plugins.Integration.Biostar2.Events.EventName".
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String EventName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.EventName");

					/// <summary>
					/// UnifiedLogKeys adds "UnifiedLog" below "Events", so Device reads
					/// "Plugins.Integration.Biostar2.Events.UnifiedLog.Device".
					/// </summary>
					public static class UnifiedLogKeys
					{
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String Device() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.UnifiedLog.Device");
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String Door() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.UnifiedLog.Door");
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String EventType() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.UnifiedLog.EventType");
						/// <summary>
						/// UserName returns only a column or label caption. No user data is fetched
						/// by this accessor.
						/// </summary>
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String UserName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.UnifiedLog.UserName");
					}
				}
	
				/// <summary>
				/// This class maps to the segment "EventTypes", a sibling of "Events" and not
				/// nested under it.
				/// </summary>
				public static class Biostar2EventTypeKeys
				{
					/// <summary>
					/// The method name is UnknownEvent, but the key segment is upper-case
					/// "UNKNOWN_EVENT". Here the key cannot be derived from the method name, so
					/// renaming either side must be done with care.
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String UnknownEvent() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.EventTypes.UNKNOWN_EVENT");
				}
	
				public static class Biostar2SettingsKeys
				{
	
					/// <summary>
					/// Under Biostar2SettingsKeys, so keys use "Settings.ChannelSettings.", as in
					/// "Plugins.Integration.Biostar2.Settings.ChannelSettings.DevicesTreeSectionName".
					/// </summary>
					public static class ChannelSettingsKeys
					{
						/// <summary>
						/// CommonChannelSettingsKeys.AllObjectsRootSectionName below reads the
						/// "Common" entry instead, so these two same-named accessors can return
						/// different text.
						/// </summary>
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String AllObjectsRootSectionName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Settings.ChannelSettings.AllObjectsRootSectionName");
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String DevicesTreeSectionName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Settings.ChannelSettings.DevicesTreeSectionName");
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String DoorsTreeSectionName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Settings.ChannelSettings.DoorsTreeSectionName");
					}
				}
			}
	
			/// <summary>
			/// Keys under CommonKeys use "Plugins.Integration.Common.", which is shared wording not
			/// tied to the Biostar2 branch.
			/// </summary>
			public static class CommonKeys
			{
	
				public static class CommonSettingsKeys
				{
	
					public static class CommonChannelSettingsKeys
					{
						/// <summary>
						/// The deeper class path collapses to "Settings.ChannelSettings" in the
						/// key, because the class names carry "Common" and "Keys" wording that the
						/// key segments drop.
						/// </summary>
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String AllObjectsRootSectionName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Common.Settings.ChannelSettings.AllObjectsRootSectionName");
					}
				}
			}
	
			public static class FileSystemKeys
			{
				/// <summary>
				/// The only FileSystem accessor here resolves to
				/// "Plugins.Integration.FileSystem.PluginName".
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public static System.String PluginName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.FileSystem.PluginName");
			}
	
			public static partial class Gate
			{
	
				public static class GatePluginKeys
				{
					/// <summary>
					/// GatePluginKeys maps to the segment "GatePlugin", giving
					/// "Plugins.Integration.Gate.GatePlugin.ActionName".
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ActionName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GatePlugin.ActionName");
				}
	
				public static partial class GateVideoBridge
				{
					/// <summary>
					/// GateVideoBridge keeps its name as a key segment, so ProgramName reads
					/// "Plugins.Integration.Gate.GateVideoBridge.ProgramName".
					/// </summary>
					[System.Runtime.CompilerServices.SpecialName]
					public static System.String ProgramName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.ProgramName");
	
					public static partial class GateSettings
					{
						/// <summary>
						/// The class is GateSettings, but the segment is "Settings", so WindowTitle
						/// looks up
						/// "Plugins.Integration.Gate.GateVideoBridge.Settings.WindowTitle".
						/// </summary>
						[System.Runtime.CompilerServices.SpecialName]
						public static System.String WindowTitle() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.WindowTitle");
	
						public static partial class ConnectionSettings
						{
	
							public static partial class ConnectionChecking
							{
								/// <summary>
								/// This is the deepest key in the set, with ConnectionSettings and
								/// ConnectionChecking each adding one segment. The title text is
								/// returned as-is; no connection is checked by this method.
								/// </summary>
								[System.Runtime.CompilerServices.SpecialName]
								public static System.String CheckConnectionDialogTitle() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.CheckConnectionDialogTitle");
								/// <summary>
								/// Error returns only the message text for a failed check. The
								/// failure itself is detected and reported by whatever calls this
								/// accessor.
								/// </summary>
								[System.Runtime.CompilerServices.SpecialName]
								public static System.String Error() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.Error");
							}
						}
					}
				}
			}
		}
	}
}
