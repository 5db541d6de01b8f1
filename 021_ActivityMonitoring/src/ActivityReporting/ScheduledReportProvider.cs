/*
 * Builds scheduled activity monitoring reports as Excel workbooks. GenerateReportAsync gathers the
 * selected zones of each chosen channel from the plugin settings. It combines them with the report
 * period into an OccupancyRequest and hands that to RenderExcelAsync. RenderExcelAsync builds the
 * occupancy data set and writes it into a workbook on a worker thread. The provider is shared
 * through one lazily created instance.
 */
using Gardalor.Action_;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using ActivityMonitoring.Common;
using ActivityMonitoring.Common.Report;
using Archiving2;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ActivityReporting
{
	public class ScheduledReportProvider
	{
		/// <summary>
		/// Lazy&lt;T&gt; in its default mode creates the instance only once, even when several
		/// threads call GetInstance at the same time.
		/// </summary>
		private static readonly Lazy<ScheduledReportProvider> _instance = new Lazy<ScheduledReportProvider>(() => new ScheduledReportProvider());

		public static ScheduledReportProvider GetInstance()
		{
			return _instance.Value;
		}

		public async Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings reportSettings, ArchiveQueryService archive, PluginSettingsProvider settingsProvider, CancellationToken cancellationToken)
		{
			// This is the same id as the EventSource attribute on the plugin's events, and it is
			// used to fetch this plugin's settings for each channel.
			Guid pluginId = Guid.Parse("C1E048A3-362B-4902-B588-51EA50A4B497");
			List<ZoneCard> zones = new List<ZoneCard>();
			ActivityMonitoringScheduledReportSettings settings = (ActivityMonitoringScheduledReportSettings)reportSettings;
			foreach (Guid channelId in settings.ChannelIds)
			{
				PluginSettingsBundle pluginSettings = settingsProvider.GetFullPluginSettingsForChannel(pluginId, channelId);
				// Only zones whose id is in the report's ZoneIds are kept. For example, with
				// ZoneIds {A} and channels 1 and 2 each holding zones A and B, the result is two
				// cards: A on channel 1 and A on channel 2.
				IEnumerable<ZoneCard> channelZones = from zone in GetMonitoringZones(pluginSettings.Settings)
					where settings.ZoneIds.Contains(zone.Id)
					select new ZoneCard(zone.Name, channelId, zone.Id);
				zones.AddRange(channelZones);
			}
			DateTime startTimeUtc = reportSettings.Period.StartTimeUtc;
			DateTime endTimeUtc = reportSettings.Period.EndTimeUtc;
			OccupancyRequest request = new OccupancyRequest(startTimeUtc, endTimeUtc, zones);
			string fileName = SdkServices.ReportFileNamer.GetFileName(settings, SdkResources.Texts.PluginTexts.PluginName());
			List<RawChannelInfo> rawChannels = archive.pNJ5KqWDa5a(null);
			byte[] excelBytes = await RenderExcelAsync(request, archive, settings, rawChannels, cancellationToken);
			cancellationToken.ThrowIfCancellationRequested();
			ScheduledReportType scheduledReportType = settings.ScheduledReportType;
			// Only Xlsx is accepted. Any other type throws, and it does so after the workbook has
			// already been rendered.
			if (scheduledReportType != ScheduledReportType.Xlsx)
			{
				throw new ArgumentOutOfRangeException("reportType", scheduledReportType, "Not supported report form");
			}
			return new XlsxReportResult(new List<byte[]>
			{
				excelBytes
			}, fileName);
		}

		private async Task<byte[]> RenderExcelAsync(OccupancyRequest request, ArchiveQueryService archive, IActivityMonitoringScheduledReportSettings reportSettings, List<RawChannelInfo> rawChannels, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				using (ExcelPackage excelPackage = new ExcelPackage())
				{
					ActivityDataSet dataSet = ZoneOccupancyBuilder.BuildOccupancy(request, archive, null);
					// Cancellation is checked between the build, writer setup and fill stages. The
					// token given to Task.Run also keeps the delegate from starting if it is
					// cancelled first.
					cancellationToken.ThrowIfCancellationRequested();
					ActivityReportWriter reportWriter = new ActivityReportWriter(dataSet, rawChannels, reportSettings.Intervals);
					cancellationToken.ThrowIfCancellationRequested();
					reportWriter.FillWorkbook(excelPackage);
					cancellationToken.ThrowIfCancellationRequested();
					// The bytes are taken inside the using block, before the package is disposed.
					return excelPackage.GetAsByteArray();
				}
			}, cancellationToken);
		}

		private List<VideoAnalystZone> GetMonitoringZones(object pluginSettings)
		{
			List<VideoAnalystZone> list = new List<VideoAnalystZone>();
			ActivityMonitoringSettings obj = pluginSettings as ActivityMonitoringSettings;
			// Settings of another type, or settings with no zone list, give an empty list, so that
			// channel adds no zone cards.
			if (obj == null || obj.MonitoringZones == null)
			{
				return list;
			}
			list.AddRange(from zone in obj.MonitoringZones
				select new VideoAnalystZone(zone.Id, zone.Name));
			return list;
		}
	}
}
