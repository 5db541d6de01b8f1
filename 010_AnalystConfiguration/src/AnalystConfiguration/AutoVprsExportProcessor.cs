/*
 * Serves an authenticated HTTP request that streams plate recognition events for one channel and
 * time range as a JSON array. ProcessRequest checks the query options, the server state, the
 * channel bindings and the user's rights. It then either hands the request to the server that owns
 * the channel or writes output itself: an endless demo feed, or the archive export. The archive
 * path builds an AutoVprsSourceImport whose callbacks are the local functions WriteResult and
 * WriteFooter; these write each record through GetJsonString and then close the array.
 * AfterConstruct begins the response before ProcessRequest runs, so every outcome goes through an
 * already open response.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using AppEnvironment;
using Gardalor.ConfigProviding;
using ConfigStorage.RequestProcessors.RawProcessors.PlateRecognizedEventExport;

namespace AnalystConfiguration
{
    /// <summary>
    /// Registered as the raw request autovprs_export with NeedAuth set.
    /// </summary>
    [RawRequestProcessorRegInfo(NeedAuth = true, RequestProcessorType = typeof(AutoVprsExportProcessor),
        RequestName = "autovprs_export")]
    internal class AutoVprsExportProcessor : DateTimeParser
    {
        /// <summary>
        /// Both ids must appear in a group's forbidden analytic modules for ValidateUser to deny
        /// access on that ground alone.
        /// </summary>
        private static readonly Guid EventAllVprs = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
        private static readonly Guid ModuleAutoVprs = new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31");


        private readonly IAppServiceHost _configLoader;
        private readonly ServerStateSource _serverManager;
        private readonly ProcessorContext _context;
        /// <summary>
        /// Tells WriteResult whether the next record opens the array and so gets no leading comma;
        /// it is reset to true before each archive export starts.
        /// </summary>
        private volatile bool _isFirstEvent = true;

        public AutoVprsExportProcessor(IAppServiceHost configLoader, ProcessorContext context, ServerStateSource serverManager)
        {
            _configLoader = configLoader;
            _serverManager = serverManager;
            _context = context;
        }

        /// <summary>
        /// Prepares the response before ProcessRequest runs: content-length disabling is turned on
        /// because the body is streamed with no length known in advance, any origin may read it,
        /// and the response is begun.
        /// </summary>
        protected override void AfterConstruct()
        {
            GetResponse()
                .EnableContentLengthDisabling(true);

            GetResponse().AddHeader(
                "Access-Control-Allow-Origin",
                "*");

            BeginResponse();
        }

        public override void ProcessRequest()
        {
            try
            {
                ActivityLog.LogRequest("AutoVprsExport");
                // Only the query options drive the export, so the request body is closed without
                // being read.
                GetRequest().GetBodyStream().Close();

                // A missing or non-GUID channelid ends the request with a not-OK answer; the
                // parsed id is then used for the bindings lookup and the archive query.
                if (!RequestOptions().ContainsKey("channelid") || !Guid.TryParse(RequestOptions()["channelid"], out Guid channelId))
                {
                    AnswerNotOk("channelid option required");
                    return;
                }

                if (!RequestOptions().ContainsKey("starttime"))
                {
                    AnswerNotOk("Not set StartTime field");
                    return;
                }

                string startTimeString = RequestOptions()["starttime"];

                if (string.IsNullOrWhiteSpace(startTimeString))
                {
                    AnswerNotOk("Not set StartTime field (2)");
                    return;
                }

                DateTime startTime;

                try
                {
                    // Culture-aware parsing is tried first, and the compact form
                    // yyyy-MM-dd-HH-mm-ss-fff, read as local time, is tried only if it fails. A
                    // string neither accepts makes ParseExact throw, and the catch turns that into
                    // a not-OK answer.
                    if (!DateTime.TryParse(startTimeString, out startTime))
                    {
                        startTime = DateTime.ParseExact(startTimeString, "yyyy-MM-dd-HH-mm-ss-fff",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeLocal);
                    }

                    //If the time is comming as local one
                    startTime = startTime.ToUniversalTime();
                }
                catch (Exception)
                {
                    AnswerNotOk("The StartTime field is defined correctly.");
                    return;
                }

                if (!RequestOptions().ContainsKey("finishtime"))
                {
                    AnswerNotOk("No Default Pole Finishtime");
                    return;
                }

                string finishTimeString = RequestOptions()["finishtime"];

                if (string.IsNullOrWhiteSpace(finishTimeString))
                {
                    AnswerNotOk("No Default Pole Finishtime (2)");
                    return;
                }

                DateTime finishTime;

                try
                {
                    // Same two-step parse as starttime, converted to UTC afterwards.
                    if (!DateTime.TryParse(finishTimeString, out finishTime))
                    {
                        finishTime = DateTime.ParseExact(finishTimeString, "yyyy-MM-dd-HH-mm-ss-fff",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeLocal);
                    }

                    //If the time is comming as local one
                    finishTime = finishTime.ToUniversalTime();
                }
                catch (Exception)
                {
                    AnswerNotOk("Necorrect default Pole Finishtime");
                    return;
                }

                // Exports run only while the server reports the Active state.
                if (_serverManager.GetState() != ServerStates.Active)
                {
                    AnswerNotOk("Server state is not active");
                    return;
                }


                CommonConfig config = _configLoader.VideowallConfigStore().GetConfig();
                // A null result means the channel id is unknown in the current configuration.
                ChannelBindings bindings = config.TryGetBindings(channelId);

                if (bindings == null)
                {
                    // Unknown channels and denied users get a message with status OK through
                    // RedirectTo rather than a not-OK answer.
                    RedirectTo(HttpStatusCode.OK, "Channel with specified ID does not exist");
                    return;
                }

                // ValidateUser returns true when access is denied, so a true result stops the
                // request here.
                if (ValidateUser(GetStoredUser(), bindings))
                {
                    RedirectTo(HttpStatusCode.OK, "User has no access to specified channel plate recognition archive events");
                    return;
                }

                // A mode of demo, compared case-insensitively, switches to the synthetic feed; any
                // other value, or no mode at all, runs the archive export.
                bool isDemo = RequestOptions().ContainsKey("mode") &&
                              string.Compare(RequestOptions()["mode"], "demo", StringComparison.InvariantCultureIgnoreCase) == 0;

                GetResponse().SetContentEncoding(Encoding.UTF8);


                // When the channel is bound to another server, the request is handed on by setting
                // the response URL to that server's URL plus this request's path, and nothing is
                // written here.
                if (CheckRemote(bindings.ServerId))
                {
                    string destUrl = config.GetServerUrl(bindings.ServerId) + GetRequest().GetRequestUrlPath();
                    GetResponse().SetResponseUrl(destUrl);
                    return;
                }

                // AutoFlush pushes each written line to the response stream at once, so the client
                // receives records as they are produced.
                var writer = new StreamWriter(GetResponse().GetStreamForResponseBody(), Encoding.UTF8)
                {
                    AutoFlush = true
                };

                // The demo loop has no exit condition: it writes the same fixed record every
                // second until an exception leaves it, such as the interruption of Thread.Sleep.
                // Unlike the archive path, it writes no [ before the records.
                if (isDemo)
                {
                    bool first = true;
                    while (true)
                    {
                        AutoVPRSExportResult e = new AutoVPRSExportResult()
                        {
                            FirstName = "Vasya",
                            LastName = "Pupkin",
                            PlateText = "A999As159",
                            Direction = "In"
                        };


                        string em = GetJsonString(e, first);
                        writer.WriteLine(em);
                        first = false;


                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    // AutoVPRSSearch reads the plate event description from this registry by key,
                    // so a missing entry is answered here, before any output is written.
                    if (!AnalystRegistry.GetEventRegistry().Events.ContainsKey(AutoVprsSourceImport.PlateEventId))
                    {
                        RequestLog.Warning(this, "No auto room recognition event found.It is possible to the server not set by the autonomer recognition module.");
                        AnswerNotOk("Numberplate event not found");
                        return;
                    }

                    {
                        // Reset before [ is written, so the first record from WriteResult carries
                        // no leading comma.
                        _isFirstEvent = true;
                        writer.WriteLine("[");

                        // Pages hold 200 events. Both wait callbacks return false, so the import
                        // never pauses or stops early. WriteFooter runs from the import's finally
                        // block, so ] is written even when the export fails partway.
                        AutoVprsSourceImport autoImport = new AutoVprsSourceImport(_context.GetArchiveSource(), channelId, startTime, finishTime,
                            200, WriteResult,
                            () => false, () => false, WriteFooter);

                        autoImport.DataExportToStream();
                    }

                }

                // Local function that captures writer; it is passed to the import as the
                // per-record callback.
                void WriteResult(AutoVPRSExportResult exportResult)
                {
                    string serializedString = GetJsonString(exportResult, _isFirstEvent);
                    writer.WriteLine(serializedString);
                    _isFirstEvent = false;
                }

                void WriteFooter()
                {
                    writer.WriteLine("]");
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (WebException ex)
            {
                // Web and IO failures are logged by message only; exception types not caught here
                // propagate out of this method.
                RequestLog.Error(this, ex.Message);
            }
            catch (IOException ex)
            {
                RequestLog.Error(this, ex.Message);
            }
        }

        /// <summary>
        /// Returns true when the user's group is denied: either both plate ids are in its forbidden
        /// analytic modules, or the channel bindings forbid archive access for that group. Listing
        /// only one of the two ids does not deny access by itself.
        /// </summary>
        private static bool ValidateUser(User user, ChannelBindings bindings)
        {

            List<Guid> analiticForbid = user.Group.ForbiddenAnaliticModules;
            bool accsessForbidden = analiticForbid.Contains(EventAllVprs) &&
                                    analiticForbid.Contains(ModuleAutoVprs);
            if(accsessForbidden)
                 return true;

            return bindings.IsArchiveForbidden(user.Group);
        }

        /// <summary>
        /// Builds one JSON object by hand with CRLF and tab layout. Each record after the first
        /// starts with a comma and a blank line, so records written between [ and ] form an array:
        /// the first call yields {...}, the second yields ,\r\n\r\n{...}. Text fields go through
        /// EncodeJsonValue, while TimeUtc is formatted with DateFormats.Standard and inserted as
        /// is. PlateTextFormat, Reliability, Speed, Carbrand and Carcolor are not written.
        /// </summary>
        private static string GetJsonString(AutoVPRSExportResult exportResult, bool isFirst)
        {
            string json = isFirst ? string.Empty : ",\r\n\r\n";
            json = json + "{\r\n\t\"TimeUtc\" : \"" + exportResult.TimeUtc.ToString(DateFormats.Standard) +
                   "\",\r\n\t\"Numberplate\" : \"" + EncodeJsonValue(exportResult.PlateText) +
                   "\",\r\n\t\"LastName\" : \"" + EncodeJsonValue(exportResult.LastName) +
                   "\",\r\n\t\"FirstName\" : \"" + EncodeJsonValue(exportResult.FirstName) +
                   "\",\r\n\t\"PatronymicName\" : \"" + EncodeJsonValue(exportResult.Patronymic) +
                   "\",\r\n\t\"Group\" : \"" + EncodeJsonValue(exportResult.Groups) +
                   "\",\r\n\t\"Direction\" : \"" + EncodeJsonValue(exportResult.Direction) + "\"\r\n}";
            return json;
        }

        private static string EncodeJsonValue(string value)
        {
            return value == null ? string.Empty : JsonEncodedText.Encode(value).ToString();
        }

        /// <summary>
        /// True when this process's configured server id differs from the channel's server id,
        /// meaning another server owns the channel.
        /// </summary>
        private bool CheckRemote(Guid serverId)
        {
            return _configLoader.ConfigReader().TryGetServerId() != serverId;
        }

    }
}
