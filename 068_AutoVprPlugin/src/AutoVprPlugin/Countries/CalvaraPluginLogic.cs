/*
 * Turns the selected HASP key into license data and plate-recognition country choices.
 * CalvaraKeyInfoProvider parses the key's feature ids and HTML license text into immutable
 * CalvaraLicenseKeyParameters. PluginLicenseInfoProvider converts those parameters into a
 * PluginLicenseInfo with a computed days-left value. FeatureCatalog caches the features the key
 * enables, and AutoVprsResolver matches them against the template map. SymbolicLinkHelper wraps
 * kernel32 symbolic-link calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Gardalor.PluginsLicensing;
using AutoVPRSPlugin;
using PlateRecognition;
using PlateRecognition.Server.Calvara.Features.FeatureXml;
using PlateRecognition.Server.Calvara.Features.PlateImageXml;
using PlateRecognition.Server.Calvara.Features.Hasp;
using PlateRecognition.Server.Calvara.Licensing;

namespace AutoVprPlugin.Countries
{
	internal class CalvaraLicenseKeyParameters
	{
		private readonly PlateRecognitionLicenseType licenseType;

		private readonly bool isTemporary;

		private readonly int timeLeftInDays;

		private readonly bool isStarted;

		private readonly DateTime startTime;

		private readonly DateTime endTime;

		public CalvaraLicenseKeyParameters(PlateRecognitionLicenseType licenseType, bool isTemporary, int timeLeftInDays, bool isStarted, DateTime startTime, DateTime endTime)
		{
			this.licenseType=licenseType;
			this.isTemporary=isTemporary;
			this.timeLeftInDays=timeLeftInDays;
			this.isStarted=isStarted;
			this.startTime=startTime;
			this.endTime=endTime;
		}

		public PlateRecognitionLicenseType GetLicenseType()
		{
			return this.licenseType;
		}

		public bool IsTemporary()
		{
			return this.isTemporary;
		}

		public int GetTimeLeftInDays()
		{
			return this.timeLeftInDays;
		}

		public bool IsStarted()
		{
			return this.isStarted;
		}

		public DateTime GetStartTime()
		{
			return this.startTime;
		}

		public DateTime GetEndTime()
		{
			return this.endTime;
		}

		/// <summary>
		/// Shared no-license sentinel. TryGetLicenseInfo compares against this exact instance by
		/// reference, so an object built elsewhere with the same values is not treated as empty.
		/// </summary>
		public static CalvaraLicenseKeyParameters Empty=new CalvaraLicenseKeyParameters(PlateRecognitionLicenseType.None, false, 0, false, DateTime.MinValue, DateTime.MaxValue);
	}
}

namespace AutoVprPlugin.Countries
{
	internal class CalvaraKeyInfoProvider
	{
		/// <summary>
		/// There are three outcomes: parsed key values, an expired marker, or Empty on
		/// CarException. The expired marker is temporary and started with an end time of MinValue,
		/// which later yields -1 days. Any other failure, including parse errors from the helpers
		/// below, is wrapped in CalvaraKeyInfoProvidingException.
		/// </summary>
		public CalvaraLicenseKeyParameters GetKeyParameters()
		{
			try
			{
				HaspKeyInfo keyInfo=HaspKeySelector.GetSelectedKey();
				return this.CreateKeyParameters(keyInfo);
			}
			catch(AllKeysAreExpiredException)
			{
				return new CalvaraLicenseKeyParameters(PlateRecognitionLicenseType.None, true, 0, true, DateTime.MinValue, DateTime.MinValue);
			}
			catch(CarException)
			{
				return CalvaraLicenseKeyParameters.Empty;
			}
			catch(Exception ex)
			{
				throw new CalvaraKeyInfoProvidingException("Error during get calvara license key parameters", ex);
			}
		}

		/// <summary>
		/// If a helper's regex does not match, it falls back to a default, but a matched value that
		/// int.Parse or DateTime.Parse rejects throws.
		/// </summary>
		private CalvaraLicenseKeyParameters CreateKeyParameters(HaspKeyInfo keyInfo)
		{
			PlateRecognitionLicenseType licenseType=this.GetLicenseType(keyInfo);
			bool isTemporary=this.IsTemporaryKey(keyInfo);
			int timePeriodInDays=this.GetTimePeriodInDays(keyInfo);
			bool isStarted=this.IsKeyStarted(keyInfo);
			DateTime startTime=this.GetStartTime(keyInfo);
			DateTime endTime=this.GetEndTime(keyInfo);
			return new CalvaraLicenseKeyParameters(licenseType, isTemporary, timePeriodInDays, isStarted, startTime, endTime);
		}

		/// <summary>
		/// Standard is checked first, so a key holding ids from both lists is reported as Standard;
		/// None is returned when neither list matches.
		/// </summary>
		private PlateRecognitionLicenseType GetLicenseType(HaspKeyInfo keyInfo)
		{
			List<string> standardFeatureIds=this.GetStandardFeatureIds();
			if (keyInfo.GetFeatures().Select(new Func<HaspFeatureInfo, string>((HaspFeatureInfo feature) => {
				return feature.FeatureId;
			})).Intersect(standardFeatureIds).Any<string>())
			{
				return PlateRecognitionLicenseType.Standard;
			}
			List<string> liteFeatureIds=this.GetLiteFeatureIds();
			if (keyInfo.GetFeatures().Select(new Func<HaspFeatureInfo, string>((HaspFeatureInfo feature) => {
				return feature.FeatureId;
			})).Intersect(liteFeatureIds).Any<string>())
			{
				return PlateRecognitionLicenseType.Lite;
			}
			return PlateRecognitionLicenseType.None;
		}

		/// <summary>
		/// Builds 57 ids as strings to compare with FeatureId: six listed ones, plus 1 through 16
		/// and 57 through 91 inclusive.
		/// </summary>
		private List<string> GetStandardFeatureIds()
		{
			List<string> list=new List<string>
			{
				"34",
				"44",
				"46",
				"97",
				"113",
				"120"
			};
			int firstRangeStart=1;
			int rangeEnd;
			int id;

			for (rangeEnd=16, id=firstRangeStart; id <= rangeEnd; id++)
			{
				list.Add(id.ToString());
			}
			int secondRangeStart=57;

			for (rangeEnd=91, id=secondRangeStart; id <= rangeEnd; id++)
			{
				list.Add(id.ToString());
			}
			return list;
		}

		/// <summary>
		/// Builds 51 ids: one listed, plus 201 through 216 and 357 through 390 inclusive.
		/// </summary>
		private List<string> GetLiteFeatureIds()
		{
			List<string> list=new List<string>
			{
				"246"
			};
			int firstRangeStart=201;
			int rangeEnd;
			int id;
			for (rangeEnd=216, id=firstRangeStart; id <= rangeEnd; id++)
			{
				list.Add(id.ToString());
			}
			int secondRangeStart=357;
			for (rangeEnd=390, id=secondRangeStart; id <= rangeEnd; id++)
			{
				list.Add(id.ToString());
			}
			return list;
		}

		/// <summary>
		/// Ordinal, case-sensitive search for "Time Period" in the license text.
		/// </summary>
		private bool IsTemporaryKey(HaspKeyInfo keyInfo)
		{
			if (keyInfo.GetLicense().Contains("Time Period"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Example: license text containing "(30 Days)" yields 30. Without that pattern
		/// int.MaxValue is returned, which non-temporary keys then report as days left.
		/// </summary>
		private int GetTimePeriodInDays(HaspKeyInfo keyInfo)
		{
			Regex regex=new Regex("\\((?<timePeriodInDays>\\d+) Days\\)");
			Match match=regex.Match(keyInfo.GetLicense());
			if (!match.Success)
			{
				return int.MaxValue;
			}
			return int.Parse(match.Groups["timePeriodInDays"].Value);
		}

		private DateTime GetStartTime(HaspKeyInfo keyInfo)
		{
			// The greedy .* captures up to the last "</nobr><br>" on that line, and the text is
			// parsed with the current culture.
			Regex regex=new Regex("Start: (?<startKeyTime>.*)</nobr><br>");
			Match match=regex.Match(keyInfo.GetLicense());
			if (!match.Success)
			{
				return DateTime.MinValue;
			}
			return DateTime.Parse(match.Groups["startKeyTime"].Value);
		}

		private DateTime GetEndTime(HaspKeyInfo keyInfo)
		{
			// Same capture rule, ending at the last "</nobr>" after "End: ".
			Regex regex=new Regex("<nobr>&nbsp;End: (?<endKeyTime>.*)</nobr>");
			Match match=regex.Match(keyInfo.GetLicense());
			if (!match.Success)
			{
				return DateTime.MaxValue;
			}
			return DateTime.Parse(match.Groups["endKeyTime"].Value);
		}

		/// <summary>
		/// A key counts as started unless the text contains the HTML-escaped
		/// "Not&amp;nbsp;started".
		/// </summary>
		private bool IsKeyStarted(HaspKeyInfo keyInfo)
		{
			if (keyInfo.GetLicense().Contains("Not&nbsp;started"))
			{
				return false;
			}
			return true;
		}
	}
}

namespace AutoVprPlugin.Countries
{
	/// <summary>
	/// Adapts key parameters to Logging.IPluginLicenseProvider and passes released licenses to the
	/// trial activator built for the plugin path.
	/// </summary>
	internal class PluginLicenseInfoProvider : Logging.IPluginLicenseProvider
	{
		private readonly CalvaraKeyInfoProvider keyInfoProvider;

		private readonly TrialLicenseActivator trialLicenseActivator;

		public PluginLicenseInfoProvider(string pluginPath)
		{
			this.keyInfoProvider=new CalvaraKeyInfoProvider();
			trialLicenseActivator=new TrialLicenseActivator(pluginPath);
		}

		/// <summary>
		/// Returns false for the Empty sentinel even though licenseInfo is filled. On any exception
		/// it logs, sets licenseInfo to null and returns false. The expired marker is a different
		/// instance, so it returns true with -1 days.
		/// </summary>
		public bool TryGetLicenseInfo(out PluginLicenseInfo licenseInfo)
		{
			try
			{
				CalvaraLicenseKeyParameters keyParameters=this.keyInfoProvider.GetKeyParameters();
				int timeLeftInDays=GetTimeLeftInDays(keyParameters);
				PlateRecognitionPluginLicenseInfo plateRecognitionLicenseInfo=new PlateRecognitionPluginLicenseInfo
				{
					LicenseType=keyParameters.GetLicenseType(),
					IsTemporaryKey=keyParameters.IsTemporary(),
					TimeLeftInDays=timeLeftInDays
				};
				licenseInfo=plateRecognitionLicenseInfo;
				return keyParameters!=CalvaraLicenseKeyParameters.Empty;
			}
			catch(Exception ex)
			{
				Diagnostics.Logger.Default.Error(ex, "Error during get license info");
				licenseInfo=null;
				return false;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException for any other PluginLicenseInfo type.
		/// </summary>
		public void ReleaseLicense(PluginLicenseInfo licenseInfo)
		{
			PlateRecognitionPluginLicenseInfo plateRecognitionLicenseInfo=(PlateRecognitionPluginLicenseInfo)licenseInfo;
			trialLicenseActivator.Activate(plateRecognitionLicenseInfo.LicenseType);
		}

		/// <summary>
		/// Stored days are reported for non-temporary keys and for temporary keys not yet started.
		/// Started keys count to the end time: 2 days 20 hours ahead of UtcNow gives 2, since
		/// TimeSpan.Days truncates, and an end already passed gives -1.
		/// </summary>
		private static int GetTimeLeftInDays(CalvaraLicenseKeyParameters keyParameters)
		{
			if (!keyParameters.IsTemporary())
			{
				return keyParameters.GetTimeLeftInDays();
			}
			if (!keyParameters.IsStarted())
			{
				return keyParameters.GetTimeLeftInDays();
			}
			TimeSpan t=keyParameters.GetEndTime() - DateTime.UtcNow;
			if (t < TimeSpan.Zero)
			{
				return -1;
			}
			return t.Days;
		}
	}
}

namespace AutoVprPlugin.Countries
{
	internal static class FeatureCatalog
	{
		private static IReadOnlyList<CalvaraXmlFeature> features;

		private static readonly object featuresLock=new object();

		/// <summary>
		/// The lock lets concurrent first callers share one load. An empty result is cached too, so
		/// a key attached later is not seen. If LoadFeatures throws, the field stays null and the
		/// next call retries.
		/// </summary>
		public static IReadOnlyList<CalvaraXmlFeature> GetFeatures()
		{
			lock (FeatureCatalog.featuresLock)
			{
				if (FeatureCatalog.features != null)
				{
					return FeatureCatalog.features;
				}
				FeatureCatalog.features=FeatureCatalog.LoadFeatures();
				return FeatureCatalog.features;
			}
		}

		/// <summary>
		/// Returns an empty list when there is no key, no series dictionary, no serie with the
		/// key's id, or no features in it. Otherwise it gathers the serie's non-disabled features
		/// whose id the key enables. It then adds country-app features available for each SDK
		/// region whose id the key enables.
		/// </summary>
		private static List<CalvaraXmlFeature> LoadFeatures()
		{
			FeatureFilter filter=new FeatureFilter();
			List<CalvaraXmlFeature> list=new List<CalvaraXmlFeature>();
			HaspKeyInfo keyInfo=HaspKeySelector.GetSelectedKey();
			if (keyInfo == null)
			{
				return list;
			}
			filter.enabledFeatureIds=keyInfo.GetUsableFeatureIds();
			filter.serieId=keyInfo.GetSerieId();
			CalvaraXmlPluginFeaturesDocument calvaraXmlPluginFeaturesDocument=PluginFeaturesLoader.GetPluginFeatures();
			if (calvaraXmlPluginFeaturesDocument.KeysDictionary == null)
			{
				return list;
			}
			CalvaraXmlSerie calvaraXmlSerie=calvaraXmlPluginFeaturesDocument.KeysDictionary.FirstOrDefault((CalvaraXmlSerie itemKeySerie) => {

				return filter.MatchesSerie(itemKeySerie);
			});
			if (calvaraXmlSerie == null)
			{
				return list;
			}
			List<CalvaraXmlFeature> serieFeatures=calvaraXmlSerie.Features;
			if (!serieFeatures.Any<CalvaraXmlFeature>())
			{
				return list;
			}
			IEnumerable<CalvaraXmlFeature> collection=from feature in serieFeatures
			where filter.IsEnabledFeature(feature)
			select feature;
			list.AddRange(collection);
			foreach (SdkRegion region in from sdkRegion in SdkRegion.AllRegions
			where filter.IsEnabledTemplate(sdkRegion)
			select sdkRegion)
			{
				TemplateFilter templateFilter=new TemplateFilter();
				templateFilter.template=region;
				IEnumerable<CalvaraXmlFeature> collection2=from feature in serieFeatures
				where templateFilter.MatchesFeature(feature)
				select feature;
				list.AddRange(collection2);
			}
			// A feature may come from both passes or from several regions; Distinct keeps one of
			// each under CalvaraXmlFeature's equality.
			return list.Distinct<CalvaraXmlFeature>().ToList<CalvaraXmlFeature>();
		}

		private sealed class FeatureFilter
		{
			public string serieId;

			public List<string> enabledFeatureIds;

			internal bool MatchesSerie(CalvaraXmlSerie itemKeySerie)
			{
				return itemKeySerie.Id == this.serieId;
			}

			internal bool IsEnabledFeature(CalvaraXmlFeature feature)
			{

				// Disabled features are dropped even when the key enables their id.
				return !feature.Disabled && this.enabledFeatureIds.Contains(feature.Id);
			}

			internal bool IsEnabledTemplate(SdkRegion feature)
			{
				return this.enabledFeatureIds.Contains(feature.GetRegionId());
			}
		}

		/// <summary>
		/// A new instance per region gives each query its own captured template.
		/// </summary>
		private sealed class TemplateFilter
		{
			public SdkRegion template;

			internal bool MatchesFeature(CalvaraXmlFeature feature)
			{
				return !feature.Disabled && FeatureExtensions.HasCountryAppFeature(feature) && this.template.IsAvailableFor(feature);
			}
		}
	}
}

namespace AutoVprPlugin.Countries
{
	internal static class AutoVprsResolver
	{
		/// <summary>
		/// Keeps template map entries whose Bottom is a selected id, groups them by Left and takes
		/// the first group enumerated. It looks the group's key up as a feature and uses the
		/// group's Right values as templates. Example: selection [7] with entries (Left 500, Right
		/// 3, Bottom 7) and (500, 5, 7) gives FeatureId 500 and AutoTemplates [3, 5]. Each step
		/// that finds nothing returns null.
		/// </summary>
		public static AutoVPRSCountry ResolveAutoVprsCountry(List<int> selectedCountryIds)
		{
			ResolutionContext context=new ResolutionContext
			{
				selectedCountryIds=selectedCountryIds
			};
			if (!context.selectedCountryIds.Any<int>())
			{
				return null;
			}
			IReadOnlyList<CalvaraXmlFeature> allFeatures=FeatureCatalog.GetFeatures();
			List<PixelBounds> list=TemplateMapRegistry.GetTemplatesMap().Values.Where(new Func<PixelBounds, bool>(context.IsSelectedTemplate)).ToList<PixelBounds>();
			if (!list.Any<PixelBounds>())
			{
				return null;
			}
			Dictionary<int, List<PixelBounds>> dictionary=(from templatesMapItem in list
			group templatesMapItem by templatesMapItem.Left).ToDictionary((IGrouping<int, PixelBounds> grouping) => {

				return grouping.Key;
			}, (IGrouping<int, PixelBounds> grouping) => {

				return grouping.ToList<PixelBounds>();
			});
			if (!dictionary.Any<KeyValuePair<int, List<PixelBounds>>>())
			{
				return null;
			}
			// If the selection spans several Left values, only this first group is used.
			KeyValuePair<int, List<PixelBounds>> keyValuePair=dictionary.First<KeyValuePair<int, List<PixelBounds>>>();
			int key=keyValuePair.Key;
			CalvaraXmlFeature calvaraXmlFeature=FeatureExtensions.FindByNumericId(allFeatures, key);
			if (calvaraXmlFeature == null)
			{
				return null;
			}
			string text=FeatureExtensions.GetFirstAppLibraryNameIfCountry(calvaraXmlFeature);
			List<int> templateIds=keyValuePair.Value.Select((PixelBounds templatesMapItem) => {

				return templatesMapItem.Right;
			}).ToList<int>();
			// This must be set before the All check, because IsOtherFeature reads its FeatureId.
			context.resolvedCountry=new AutoVPRSCountry
			{
				FeatureId=key,
				DllName=text,
				AutoTemplates=templateIds
			};
			// Returns null when no catalog feature's numeric id equals FeatureId; All is also true
			// on an empty catalog.
			if (allFeatures.All(new Func<CalvaraXmlFeature, bool>(context.IsOtherFeature)))
			{
				return null;
			}
			return context.resolvedCountry;
		}

		private sealed class ResolutionContext
		{
			public List<int> selectedCountryIds;

			public AutoVPRSCountry resolvedCountry;

			internal bool IsSelectedTemplate(PixelBounds templatesMapItem)
			{
				return this.selectedCountryIds.Contains(templatesMapItem.Bottom);
			}

			internal bool IsOtherFeature(CalvaraXmlFeature feature)
			{
				return FeatureExtensions.GetNumericId(feature) != this.resolvedCountry.FeatureId;
			}
		}
	}
}

namespace AutoVprPlugin.Countries
{
	internal abstract class SymbolicLinkHelper
	{
		/// <summary>
		/// Creates a file link (flag 0) at link pointing to target; failure shows only as false.
		/// </summary>
		public static bool CreateLink(string link, string target)
		{
			return SymbolicLinkHelper.CreateSymbolicLink(link, target, SymbolicLinkHelper.SymbolicLink.File);
		}

		/// <summary>
		/// Missing paths and ordinary files are left alone. Only a ReparsePoint entry is deleted,
		/// which removes the link, not its target.
		/// </summary>
		public static void DeleteIfSymbolicLink(string link)
		{
			if (!File.Exists(link))
			{
				return;
			}
			FileAttributes attributes=File.GetAttributes(link);
			if (!attributes.HasFlag(FileAttributes.ReparsePoint))
			{
				return;
			}
			File.Delete(link);
		}

		/// <summary>
		/// Returns an empty string for a path that is not a reparse point, and File.GetAttributes
		/// throws if the path is missing. Opening the file follows the link, so the handle's final
		/// path is the target.
		/// </summary>
		public static string GetSymbolicLinkTarget(string path) {
			
			FileAttributes attributes=File.GetAttributes(path);
			if (!attributes.HasFlag(FileAttributes.ReparsePoint))
			{
				return string.Empty;
			}
			
			using (FileStream fileStream=File.OpenRead(path))
			{
				StringBuilder stringBuilder=new StringBuilder(512);
				// The 512-character capacity is passed as the buffer size, and flags 0 request the
				// normalized drive-letter form.
				if (SymbolicLinkHelper.GetFinalPathNameByHandle(fileStream.SafeFileHandle, stringBuilder, (uint)stringBuilder.Capacity, 0u) < 0) {
					throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
				}
				// The result carries the "\\?\" prefix; dropping those four characters leaves an
				// ordinary path such as C:\dir\file.
				if (stringBuilder[0]=='\\' && stringBuilder[1]=='\\' && stringBuilder[2]=='?' && stringBuilder[3]=='\\')
				{
					return stringBuilder.ToString().Substring(4);
				}
				return stringBuilder.ToString();
			}
		}

		[DllImport("kernel32.dll", EntryPoint="CreateSymbolicLink")]
		private static extern bool CreateSymbolicLink(string p0, string p1, SymbolicLinkHelper.SymbolicLink p2);

		/// <summary>
		/// SetLastError lets the Win32Exception above read the error code.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetFinalPathNameByHandle", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int GetFinalPathNameByHandle(Microsoft.Win32.SafeHandles.SafeFileHandle p0, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder p1, uint p2, uint p3);

		/// <summary>
		/// Values match the Win32 flags: File is 0 and Directory is 1.
		/// </summary>
		private enum SymbolicLink
		{
			File, Directory
		}
	}
}
