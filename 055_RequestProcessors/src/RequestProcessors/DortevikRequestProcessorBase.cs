/*
 * Common base for these HTTP API processors. It checks that the integration is enabled, picks the
 * server that owns the request, and then either runs the subclass's ProcessAuthorizedRequest or
 * forwards the request to that server. The multi-server configuration is a static field shared by
 * all instances and reloaded in AfterConstruct, so subclasses read it after construction. The
 * parameter helpers throw UnsupportedEventException, which ProcessRequest turns into a 400 JSON
 * error; any other exception becomes a generic 500.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.Util.TaskUtility;
using ServerCore;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;
using RealTimeChannel = Gardalor.Config.SecChannel;
using Gardalor.Util;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    internal abstract class DortevikRequestProcessorBase : RequestProcessorBase
    {
        #region Static fields & constructor

        private static readonly ErrorLogger errorLogger = new ErrorLogger("DortevikErrors", 10000, false);

        /// <summary>
        /// Shared by every processor instance. It is reassigned in AfterConstruct, so each request
        /// reads whichever configuration was loaded last.
        /// </summary>
        protected static ServersConfig ServersConfiguration;

        #endregion

        #region Fields

        /// <summary>
        /// Processor types that always run on the server that received the request, whatever the
        /// cameraid parameter says.
        /// </summary>
        private static readonly Type[]
            localOnlyProcessorTypes = {
                typeof(CamerasRequestProcessor),
                typeof(DeviceInfoRequestProcessor)
                , typeof(DownloadArchiveFileProcessor)
            };

        protected readonly Guid ServerId;
        private readonly ILicenseParametersReader licenseReader;
        private readonly ServerSettings serverSettings;
        private readonly IServersConfigReader serversReader;
        /// <summary>
        /// Time of the last configuration load, shared by all instances; it starts as null.
        /// </summary>
        private static int? configUpdateTime;

        #endregion

        #region Abstracts

        protected abstract void ProcessAuthorizedRequest();

        #endregion

        #region Construct

        protected DortevikRequestProcessorBase(IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader,
            ISingleServerConfigReader serverConfigReader, IServersConfigReader serversConfigReader)
        {
            licenseReader = licenseParametersReader;
            serverSettings = settingsCache.GetCachedServerSettings();
            serversReader = serversConfigReader;
            ServerId = serverConfigReader.TryGetServerId();
        }

        #endregion

        #region Overrides

        public sealed override void ProcessRequest()
        {
            try
            {
                // Both the server settings and the license must allow the integration; otherwise
                // the request is answered with a 400 error.
                if (!serverSettings.IsDortevikIntegrationEnabled || !licenseReader.LicenseParameters.DortevikIntegration)
                {
                    throw new UnsupportedEventException(
                        "Dortevik integration is not enabled in server settings");
                }

                Guid serverId = ResolveTargetServerId();

                // Forwarded requests always resolve to this server, so the server that receives a
                // forwarded request handles it itself instead of forwarding it again.
                if (ServerId == serverId)
                    ProcessAuthorizedRequest();
                else
                    ProxyRequest(serverId);
            }
            catch (UnsupportedEventException exception)
            {
                SendError(exception.Message);
                errorLogger
                    .LogError($@"An error occurred while request ""{GetRequestInfo().GetObjectName()}"" processing", exception, string.Empty, false);
            }
            catch (Exception exception)
            {
                // The client gets only this generic message, and the exception details go to the
                // log.
                SendError("Internal error while processing request", HttpStatusCode.InternalServerError);

                errorLogger
                    .LogError($@"An error occurred while request ""{GetRequestInfo().GetObjectName()}"" processing", exception, string.Empty, false);
            }
        }

        protected override void AfterConstruct()
        {
            // The shared configuration is reloaded only when TimeHelper reports that the interval
            // since configUpdateTime has passed, so most instances reuse a copy loaded earlier.
            if (TimeHelper.IsIntervalElapsed(ref configUpdateTime, 600000d, true))
                ServersConfiguration = serversReader.GetConfig();

            base.AfterConstruct();
        }

        #endregion

        #region Protected members
        /// <summary>
        /// Checks run in this order: a forwarded request, a local-only processor type, or a camera
        /// with no binding stays on this server; otherwise the id of the binding's server is
        /// returned. A missing or malformed cameraid throws before the binding lookup.
        /// </summary>
        private Guid ResolveTargetServerId()
        {
            if (!IsDirectRequest())
                return ServerId;

            Type thisType = GetType();

            if (localOnlyProcessorTypes.Contains(thisType))
                return ServerId;

            Guid cameraId = GetCameraId();

            // A channel no binding names is this server's own (a single server's channels have none).
            if (!ServersConfiguration.ChannelBindings
                .TryGetValue(cameraId, out ChannelBindings channelBindings))
                return ServerId;

            return channelBindings.ServerId;
        }

        private bool IsDirectRequest()
        {
            return string.IsNullOrEmpty(GetRequestInfo().GetHeaders()["IsProxyDortevikRequest"]);
        }

        /// <summary>
        /// Marks the request as forwarded so the receiving server handles it locally, and keeps an
        /// existing X-Forwarded-Host so the first host survives several hops. First throws when no
        /// configured server has the id, which ends as a 500, and a failed send ends as a 400.
        /// </summary>
        private void ProxyRequest(Guid serverId)
        {
            string hostHeader = GetRequestInfo().GetHost();
            GetRequestInfo().GetHeaders()["IsProxyDortevikRequest"] = "true";

            if (string.IsNullOrEmpty(GetRequestInfo().GetHeaders()["X-Forwarded-Host"]))
                GetRequestInfo().GetHeaders()["X-Forwarded-Host"] = hostHeader;

            SecServer server = ServersConfiguration.Servers.First(candidate => candidate.Id == serverId);
            ServerUrls serversUrl = server.GetServerUrls(NetworkProtocol.Https);

            var DortevikProxy = new ArchiveHttpClient(GetContext());

            if (!TaskLauncher.RunTaskSynchronously(async () => await DortevikProxy
                                                                     .SendRequestAsync(serversUrl, null)
            )
            ) throw new UnsupportedEventException("Unable to proxy request to another server");
        }
        protected Guid GetCameraId()
        {
            if (Guid.TryParse(GetRequiredParameter("cameraid"),
                out Guid cameraId))
                return cameraId;

            throw new UnsupportedEventException("The parameter \"cameraId\" has invalid format");
        }

        protected DateTime GetDateTimeParameter(string name)
        {
            // AssumeLocal together with AdjustToUniversal treats a value with no zone as
            // server-local time and converts it to UTC, while a value with an explicit offset is
            // converted from that offset.
            if (DateTime.TryParse(GetRequiredParameter(name), DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal
                , out DateTime dateTime))
                return dateTime;

            throw new UnsupportedEventException($"The parameter \"{name}\" has invalid format");
        }

        protected double GetDoubleParameter(string name)
        {
            // NumberStyles.Number with the invariant culture accepts a sign, a dot decimal point
            // and comma thousands separators, so "1,234.5" parses as 1234.5, but "1e3" is
            // rejected.
            if (double.TryParse(GetRequiredParameter(name), NumberStyles.Number,
                NumberFormatInfo.InvariantInfo, out double result))
                return result;

            throw new UnsupportedEventException($"The parameter \"{name}\" has invalid format");
        }

        protected string GetRequiredParameter(string name)
        {
            if (!GetRequestUrlParams().ContainsKey(name))
                throw new UnsupportedEventException($"A \"{name}\" parameter is required");

            // UrlDecode turns percent escapes and plus signs into characters, so "a+b%2Cc" becomes
            // "a b,c".
            return HttpUtility.UrlDecode(GetRequestUrlParams()[name]);
        }

        protected void SendError(string message, HttpStatusCode statusCode = HttpStatusCode.BadRequest)
        {
            var error = new ErrorDto{Message = message};
            SendJsonResponse(error, statusCode);
        }

        protected void SendJsonResponse(object value, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            string json = JsonHelper.Serialize(value, true);
            SendResponse(statusCode, json, false);
        }
        #endregion
    }
}
