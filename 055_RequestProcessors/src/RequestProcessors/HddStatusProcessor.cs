/*
 * Registers several HTTP request processors by request name. The hddstatus processor reads the
 * current server info, maps it to an HddServerInfo and serializes it in a format picked from the
 * query parameters and headers. The archiveevents and archivefragments processors take all their
 * behaviour from SiteProcessor and only add their registration. An empty request name leads to a
 * redirect. The config processor returns an XML list of channels, but only to users allowed to
 * configure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using ServerCore;

namespace RequestProcessors {
	/// <summary>
	/// Handles authenticated "hddstatus" requests; all four dependencies are passed through to
	/// ServerInfoProvider2 on each request.
	/// </summary>
	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "hddstatus", RequestProcessorType = typeof(HddStatusProcessor))]
	class HddStatusProcessor : RequestProcessorBase {
		private readonly ISingleServerConfigReader _serverConfigReader;
		private readonly IEnabledState _serverStatusService;
		private readonly IServerReserving _serverReserving;
		private readonly RequestContext _platformServicesProvider;

		/// <summary>
		/// Null arguments are rejected here, so ProcessRequest can use the fields without further
		/// checks.
		/// </summary>
		public HddStatusProcessor(ISingleServerConfigReader serverConfigReader, IEnabledState serverStatusService,
			IServerReserving serverReserving, RequestContext platformServicesProvider) {
			if (serverConfigReader == null)
				throw new ArgumentNullException("serverConfigReader");
			if (serverStatusService == null)
				throw new ArgumentNullException("serverStatusService");
			if (serverReserving == null)
				throw new ArgumentNullException("serverReserving");
			if (platformServicesProvider == null)
				throw new ArgumentNullException("platformServicesProvider");
			_serverConfigReader = serverConfigReader;
			_serverStatusService = serverStatusService;
			_serverReserving = serverReserving;
			_platformServicesProvider = platformServicesProvider;
		}

		/// <summary>
		/// The body is encoded to bytes first, because the content length must count UTF-8 bytes,
		/// not characters: a reply containing "é" is one character longer than its ASCII part but
		/// two bytes longer.
		/// </summary>
		public override void ProcessRequest() {
			ActivityLog.Log("HddStatus");
			var serverInfo = ToHddServerInfo(ServerInfoProvider2.GetServerInfo(_serverConfigReader, _serverStatusService, _serverReserving, _platformServicesProvider));
			var format = ResponseFormatter.Create(GetParams, Request_.HttpHeaders(), false);
			var response = format.Serialize(serverInfo);
			var byteResponse = Encoding.UTF8.GetBytes(response);
			HttpContext_.ContentType(format.GetContentType());
			HttpContext_.ContentLength(byteResponse.Length);
			var result = HttpContext_.WriteStream();
			result.Write(byteResponse, 0, byteResponse.Length);
		}

		/// <summary>
		/// Turns the raw server info into the reply model, converting units and deriving the flags
		/// that have no direct source field.
		/// </summary>
		private static HddServerInfo ToHddServerInfo(ServerInfo serverInfo) {
			var sse = ServerInfoEvaluator.IsSmartStatusOk(serverInfo);
			bool? isBadSmartStatus;
			// Inverts the SMART result: ok true gives BadSmartStatus false, ok false gives true,
			// and an unknown result stays null.
			if (sse == null) isBadSmartStatus = null;
			else isBadSmartStatus = !sse.Value;
			// Any shrunk frame counted since start sets the flag; a count of zero clears it.
			var isErrorFramesShrinked = AnalyticsSession.ShrinkedFramesCount > 0;
			var errorInfo = new ArchiveErrors {
				ErrorDb = serverInfo.IsErrorInDbSaving,
				ErrorFrameSaving = serverInfo.IsErrorInFramesSaving,
				ErrorAllDrives = serverInfo.IsErrorInAllDrivesCorrupted,
				ErrorFramesShrinked = isErrorFramesShrinked,
				BadSmartStatus = isBadSmartStatus
			};
			var isArchiveOverload = serverInfo.SubSystemStates.ArchiveOverload;
			// Days elapsed from ServerLatestRecordTime to now; 36 hours ago gives 1.5.
			var archiveDepthDays = (DateTime.UtcNow - serverInfo.ServerLatestRecordTime).TotalDays;
			// DateTime.MinValue is treated as "no record" and reported as 0, since year 1 would
			// otherwise give hundreds of thousands of days.
			var archiveDepthDaysDouble = serverInfo.ServerLatestRecordTime == DateTime.MinValue ? 0.0 : archiveDepthDays;

			// Converts bytes per second to mebibytes per second: 5,242,880 B/s gives 5.0.
			var mbs = serverInfo.ArchiveWriteBytesPerSecond / 1024.0 / 1024.0;

			var res = new HddServerInfo {
				ServerState = serverInfo.ServerState.ToString(),
				ArchiveSizeMb = serverInfo.TotalArchiveSizeInMb,
				ArchiveWriteSpeedMBps = mbs,
				ArchiveDepthDays = archiveDepthDaysDouble,
				ArchiveErrors = errorInfo,
				IsArchiveOverload = isArchiveOverload,
			};
			return res;
		}
	}

	#region Запросы архива

	/// <summary>
	/// Needs authentication; the request itself is handled entirely by SiteProcessor.
	/// </summary>
	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "archiveevents", RequestProcessorType = typeof(ArchiveEventsProcessor))]
	internal class ArchiveEventsProcessor : SiteProcessor {
		public ArchiveEventsProcessor(RequestContext platformServicesProvider, IServerSettingsCache serverSettingsCache, ApiClientFactory apiClientFactory)
			: base(platformServicesProvider, serverSettingsCache, apiClientFactory) { }
	}

	[RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "archivefragments",
		RequestProcessorType = typeof(ArchiveFragmentsProcessor))]
	internal class ArchiveFragmentsProcessor : SiteProcessor {
		public ArchiveFragmentsProcessor(RequestContext platformServicesProvider, IServerSettingsCache serverSettingsCache,
			ApiClientFactory apiClientFactory)
			: base(platformServicesProvider, serverSettingsCache, apiClientFactory) { }
	}

	#endregion

	/// <summary>
	/// Catches requests with an empty name, without authentication or licence, and answers with a
	/// redirect.
	/// </summary>
	[RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "", RequestProcessorType = typeof(DefaultRequestProcessor))]
	class DefaultRequestProcessor : RequestProcessorBase {
		public override void ProcessRequest() {
			SendRedirect();
		}
	}

	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "config", RequestProcessorType = typeof(ConfigRequestProcessor))]
	[Obsolete("Устарело от 11.07.2012. Для совместимости", false)]
	class ConfigRequestProcessor : RequestProcessorBase {
		private readonly IAuthorizator _authorizator;
		private readonly IChannelsConfigReader _channelsConfigReader;

		public ConfigRequestProcessor(IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader) {
			_authorizator = authorizator;
			_channelsConfigReader = channelsConfigReader;
		}

		public override void ProcessRequest() {
			// Permission is checked before any channel config is read; a denied user gets only the
			// error.
			if (!_authorizator.CanConfigure(GetUser())) {
				PrintErrorAndStatus("Access denied");
				return;
			}
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<ChannelInfo>));

			var resChannels = new List<ChannelInfo>();
			// Copies only id and name of each security channel into the reply model.
			foreach (var secChannel in _channelsConfigReader.SecChannels) {
				var channelInfo = new ChannelInfo {
					Id = secChannel.Id,
					Name = secChannel.Name,
				};
				resChannels.Add(channelInfo);
			}

			// Two-space indent, CRLF line ends and a UTF-8 declaration in the XML header.
			var settings = new System.Xml.XmlWriterSettings {
				Indent = true,
				IndentChars = "  ",
				NewLineChars = "\r\n",
				Encoding = Encoding.UTF8,
			};

			// The XML is buffered in memory so its byte length is known before the content length
			// is set.
			var stream = new MemoryStream();
			using (var xml = System.Xml.XmlWriter.Create(stream, settings)) {
				serializer.Serialize(xml, resChannels);
			}

			// ToArray is called after the using block, whose disposal of the writer flushes the
			// last XML into the stream.
			var byteResponse = stream.ToArray();
			HttpContext_.ContentLength(byteResponse.Length);
			var result = HttpContext_.WriteStream();
			result.Write(byteResponse, 0, byteResponse.Length);
		}
	}
}
