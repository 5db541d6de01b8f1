/*
 * Searches the archives of the configured servers for unified log events and special events, and
 * lists channels and event descriptions from the local configuration. A search maps the selected
 * channels to their servers through each channel's bindings. On each server it queries the main
 * archive, and also the reserved archive when the server's cached info lists it, opening one
 * ArchiveConnection per archive and merging the first object that comes back. Unified-log searches
 * run one long-running task per server and merge into a shared result under a one-slot semaphore,
 * while special-event searches visit servers one after another. Dispose only raises a volatile
 * flag that later steps check to skip servers and replies, and each search returns its result
 * through the merger's text filters, including early empty returns.
 */
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using DeviceTypes;
using ServerCore;
using SpecialEventsRequest = rp055::ServerCore.SpecialEventsRequest;
using UnifiedLogEventsRequest = rp055::ServerCore.UnifiedLogEventsRequest;

namespace App.Archiving
{
    partial class ArchiveSearchService : IArchiveSearch, IArchiveServerLocator, IDisposable
    {
        /// <summary>
        /// Its per-server info cache is read by IsArchiveTypeAvailable to decide whether a server's
        /// reserved archive is queried as well as its main one.
        /// </summary>
        private readonly ArchiveServerStore _archiveInfoService;
        private readonly IConnectionPool _frameDecodingService;
        private readonly IArchiveFramesReceiverFactory _archiveFramesReceiverFabric;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly IGeneralConfigParamsReader _generalConfigParamsReader;
        private readonly IClock _clock;
        /// <summary>
        /// Built once in the constructor from the application context's event descriptions;
        /// PrepareSelectorForServer reads its tree events to drop ids from a selector.
        /// </summary>
        private readonly EventDescriptionIndex _eventDescriptionIndex;
        /// <summary>
        /// Initial count 1, so only one per-server task at a time can replace the shared result in
        /// FindUnifiedLogEventsAsync.
        /// </summary>
        private readonly SemaphoreSlim _mergeSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Combines partial results from servers and archives, and applies the selector's text
        /// filters to the final result.
        /// </summary>
        private readonly IResultMerger _resultMerger = new ResultMerger();
        /// <summary>
        /// Volatile because Dispose may set it on one thread while search tasks read it on others.
        /// </summary>
        private volatile bool _isDisposed;

        /// <summary>
        /// The first five dependencies are checked and throw ArgumentNullException when null; the
        /// general config reader and the clock are stored as given.
        /// </summary>
        public ArchiveSearchService(ArchiveServerStore archiveInfoService, IConnectionPool frameDecodingService, IArchiveFramesReceiverFactory archiveFramesReceiverFabric, IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader, IGeneralConfigParamsReader generalConfigParamsReader, IClock clock)
        {
            if (archiveInfoService == null)
            {
                throw new ArgumentNullException(nameof(archiveInfoService));
            }
            if (frameDecodingService == null)
            {
                throw new ArgumentNullException(nameof(frameDecodingService));
            }
            if (archiveFramesReceiverFabric == null)
            {
                throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
            }
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }
            if (multiServerConfigReader == null)
            {
                throw new ArgumentNullException(nameof(multiServerConfigReader));
            }
            _archiveInfoService = archiveInfoService;
            _frameDecodingService = frameDecodingService;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _generalConfigParamsReader = generalConfigParamsReader;
            _clock = clock;
            _eventDescriptionIndex = new EventDescriptionIndex(ApplicationContext.GetInstance().EventDescriptions);
        }

        /// <summary>
        /// Sets the flag only; searches already running keep going but skip further servers and
        /// ignore replies read after this point.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Errors are logged and not thrown, so a missing config gives an empty list and a failure
        /// part way through returns the channels added so far.
        /// </summary>
        public List<RawChannelInfo> GetChannels(Guid? analystId)
        {
            List<RawChannelInfo> result = new List<RawChannelInfo>();
            try
            {
                if (_channelsConfigReader.ConfigExists)
                {
                    foreach (SecChannel secChannel in _channelsConfigReader.SecChannels)
                    {
                        // A null or Guid.Empty analyst id returns every configured channel; any
                        // other id keeps only channels whose AttachedAnalysts contains it.
                        if (analystId.HasValue && analystId.Value != Guid.Empty)
                        {
                            if (secChannel.AttachedAnalysts.Contains(analystId.Value))
                            {
                                result.Add(new RawChannelInfo(secChannel.Id, secChannel.Name, secChannel.Ip));
                            }
                        }
                        else
                        {
                            result.Add(new RawChannelInfo(secChannel.Id, secChannel.Name, secChannel.Ip));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Errors are logged and swallowed, so the caller gets an empty or partial list instead of
        /// an exception.
        /// </summary>
        public List<EventDescriptionInfo> GetEventDescriptions(bool? saveModeFilter, bool onlyGui)
        {
            List<EventDescriptionInfo> result = new List<EventDescriptionInfo>();
            try
            {
                if (ApplicationContext.GetInstance().EventDescriptions  != null)
                {
                    foreach (KeyValuePair<Guid, EventDescription> evDescriptionPair in ApplicationContext.GetInstance().EventDescriptions )
                    {
                        // With onlyGui set, descriptions with a null or empty GUIName are left
                        // out.
                        if (!onlyGui || !string.IsNullOrEmpty(evDescriptionPair.Value.GUIName))
                        {
                            // These two fixed ids are excluded in every call, whatever the
                            // filters.
                            if (evDescriptionPair.Key != new Guid("00000000-0000-0000-0000-000000000001") && evDescriptionPair.Key != new Guid("00000000-0000-0000-0000-000000000002"))
                            {
                                EventSaveMode saveMode = EventTrackingHelper.GetTracking(evDescriptionPair.Value).SaveMode;

                                // A null filter keeps any save mode except None, true keeps
                                // OnDemand or All, and false keeps Always or All; a description
                                // with mode All is returned in all three cases, one with Always
                                // only for null or false.
                                if (!saveModeFilter.HasValue && saveMode != EventSaveMode.None
                                    || (saveModeFilter == true && (saveMode == EventSaveMode.OnDemand || saveMode == EventSaveMode.All))
                                    || (saveModeFilter == false && (saveMode == EventSaveMode.Always || saveMode == EventSaveMode.All)))
                                {
                                    EventDescription evDescription = evDescriptionPair.Value;
                                    result.Add(new EventDescriptionInfo(evDescription.GUID, evDescription.GUIName,
                                        evDescription.SubClassNames, evDescription.EventSourceIds));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Получить имена всех лейблов доступных для архива со всех серверов по списку id каналов
        /// Из config каждого сервера ищем каналы с необходимыми id, с них берем ServerId - ключ, добавляем в список каналов, если такого ключа ещё не было
        /// </summary>
        /// <param name="selector">фильтры поиска</param>
        /// <returns></returns>
        public async Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(LabelsSearchSelector selector)
        {
            // A non-null value here is already a final, text-filtered empty result; null means the
            // selector is worth sending to servers.
            FindUnifiedLogEventsResult result = GetEarlyResult(selector);
            if (result != null)
            {
                return result;
            }
            result = new FindUnifiedLogEventsResult();

            try
            {
                // Maps each server id to the selected channel ids bound to it, so every server is
                // asked only for its own channels.
                Dictionary<Guid, List<Guid>> serverChannels = GetServerChannels(selector);

                List<Task> tasks = new List<Task>();
                foreach (KeyValuePair<Guid, List<Guid>> keyValuePair in serverChannels)
                {
                    var serverGuid = keyValuePair.Key;
                    // Servers missing from the multi-server config are skipped, and once disposed
                    // no further tasks are started.
                    if (_isDisposed ? false : _multiServerConfigReader.FindServer(serverGuid) != null)
                    {
                        // LongRunning because the body blocks on network replies and on the
                        // semaphore instead of awaiting them.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                // The selector may be rewritten for this server before the
                                // request, see PrepareSelectorForServer.
                                FindUnifiedLogEventsResult serverResult = FindUnifiedLogEventsOnServer(PrepareSelectorForServer(serverGuid, selector), serverGuid, keyValuePair.Value);
                                // The result variable is captured by all server tasks, so the
                                // read-merge-write of the shared value is done under the
                                // semaphore.
                                _mergeSemaphore.Wait();
                                try
                                {
                                    result = _resultMerger.Merge(result, serverResult);
                                }
                                finally
                                {
                                    _mergeSemaphore.Release();
                                }
                            }
                            catch (Exception exc)
                            {
                                // Logging here keeps one failing server from faulting its task, so
                                // the other servers' results are still merged.
                                ErrorLogger.LogError(exc, "error while get events from server and merge results");
                            }
                        }, TaskCreationOptions.LongRunning);
                        task.Start();
                        tasks.Add(task);
                    }
                }
                // Waits for every started server task; with no matching servers the list is empty
                // and the wait ends at once.
                await Task.WhenAll(tasks.ToArray());
            }
            catch (Exception exc)
            {
                ErrorLogger.LogError(exc, "error while find events from one server FindUnifiedLogEventsAsync");
            }
            // Text filters are applied once to the merged result, after all servers have answered.
            return _resultMerger.ApplyTextFilters(result, selector);
        }

        public FindSpecialEventsResult FindSpecialEvents(SpecialEventsSelector selector)
        {
            // Without a channel filter every configured server is asked; otherwise only servers
            // bound to at least one selected channel.
            IEnumerable<Guid> serverGuids = selector.ChannelIds == null ? GetAllServerIds() : GetServerIdsOfSelectedChannels(selector);
            return FindSpecialEventsOnServers(selector, serverGuids);
        }

        /// <summary>
        /// Every configured server is asked whatever channels are selected; the channel filter
        /// still goes into each server's options.
        /// </summary>
        public FindSpecialEventsResult FindSpecialEventsOnAllServers(SpecialEventsSelector selector)
        {
            IEnumerable<Guid> serverGuids = GetAllServerIds();
            return FindSpecialEventsOnServers(selector, serverGuids);
        }

        private FindSpecialEventsResult FindSpecialEventsOnServers(SpecialEventsSelector selector, IEnumerable<Guid> serverIds)
        {
            FindSpecialEventsResult result = new FindSpecialEventsResult();
            // A channel filter that selects nothing, or an event description filter that selects
            // nothing, ends the search with an empty filtered result; a null channel filter does
            // not.
            if ((selector.ChannelIds != null && selector.ChannelIds.Nothing) || selector.EventDescriptionIds.Nothing)
            {
                return _resultMerger.ApplyTextFilters(result, selector);
            }
            try
            {
                if (_isDisposed || !_channelsConfigReader.ConfigExists)
                {
                    return _resultMerger.ApplyTextFilters(result, selector);
                }
                // Without a channel filter every channel of the config is asked for.
                SelectedItemsStrict<Guid> channelIds = selector.ChannelIds ?? SelectedItemsStrict<Guid>.CreateStrictSelective(_channelsConfigReader.GetAllConfigs().Select(x => x.ChDef.Id));
                // Servers are queried one after another on the caller's thread, so merging here
                // needs no semaphore.
                foreach (Guid serverGuid in serverIds)
                {
                    // Re-checked per server so a Dispose during the loop stops remaining servers,
                    // and unknown ids never reach FindServer's dereference in
                    // FindSpecialEventsOnServer.
                    if (_isDisposed || _multiServerConfigReader.FindServer(serverGuid) == null)
                    {
                        continue;
                    }
                    try
                    {
                        FindSpecialEventsResult serverResult = FindSpecialEventsOnServer(selector, channelIds, serverGuid);
                        result = _resultMerger.Merge(result, serverResult);
                    }
                    catch (Exception exc)
                    {
                        // A failing server is logged and the loop moves on to the next one.
                        ErrorLogger.LogError(exc, "clrtueireij");
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorLogger.LogError(exc);
            }
            return _resultMerger.ApplyTextFilters(result, selector);
        }

        /// <summary>
        /// Groups the selected channel ids by the server they are bound to; with channels A and B
        /// on server S1 and C on S2, selecting A and C gives S1 with A and S2 with C.
        /// </summary>
        private Dictionary<Guid, List<Guid>> GetServerChannels(LabelsSearchSelector selector)
        {
            Dictionary<Guid, List<Guid>> result = new Dictionary<Guid, List<Guid>>();
            foreach (ChannelFullConfig channelConfig in _channelsConfigReader.GetAllConfigs())
            {
                ChannelBindings bindings = channelConfig.Bindings;
                if (selector.ChannelIds.IsSelected(channelConfig.ChDef.Id))
                {
                    if (!result.ContainsKey(bindings.ServerId))
                    {
                        result.Add(bindings.ServerId, new List<Guid>());
                    }
                    result[bindings.ServerId].Add(channelConfig.ChDef.Id);
                }
            }
            // When the system event id is selected, it is added to every configured server's list,
            // so servers without any selected channel are still searched for system events.
            if (selector.ChannelIds.IsSelected(CoreEvent.SystemEventId))
            {
                foreach (SecServer secServer in _multiServerConfigReader.Servers)
                {
                    if (!result.ContainsKey(secServer.Id))
                    {
                        result.Add(secServer.Id, new List<Guid>());
                    }
                    result[secServer.Id].Add(CoreEvent.SystemEventId);
                }
            }
            return result;
        }

        /// <summary>
        /// Distinct keeps one id per server when several selected channels are bound to the same
        /// server; the query runs when the caller enumerates it.
        /// </summary>
        private IEnumerable<Guid> GetServerIdsOfSelectedChannels(SpecialEventsSelector selector)
        {
            return (from channelConfig in _channelsConfigReader.GetAllConfigs()
                   where selector.ChannelIds.IsSelected(channelConfig.ChDef.Id)
                   select channelConfig.Bindings.ServerId).Distinct();
        }

        /// <summary>
        /// Deferred; the server list is read when FindSpecialEventsOnServers enumerates it.
        /// </summary>
        private IEnumerable<Guid> GetAllServerIds()
        {
            return _multiServerConfigReader.Servers.Select(x => x.Id);
        }

        /// <summary>
        /// Собираем информацию о событиях с одного сервера - используется major архив, далее
        /// в случае - если он включен, есть confer.
        /// </summary>
        /// <param name="selector"></param>
        /// <param name="serverId"></param>
        /// <param name="channelIds"></param>
        /// <returns></returns>
        private FindUnifiedLogEventsResult FindUnifiedLogEventsOnServer(LabelsSearchSelector selector, Guid serverId, List<Guid> channelIds)
        {
            // FindServer is dereferenced directly; the callers have checked it is not null for
            // this id before calling.
            NetworkProtocol networkProtocol = AppSession.GetNetworkProtocol();
            ServerUrls serverUrl = _multiServerConfigReader.FindServer(serverId).GetServerUrls(networkProtocol);

            List<FindUnifiedLogEventsOptions> archiveTypes = new List<FindUnifiedLogEventsOptions>();
            FindUnifiedLogEventsOptions mainArchiveResultSelector = CreateUnifiedLogEventsOptions(selector, channelIds, ArchiveTypes.Main);
            archiveTypes.Add(mainArchiveResultSelector);
            // The reserved archive is added only when the cached server info lists it; an unknown
            // server or a null entry leaves only the main archive.
            if (IsArchiveTypeAvailable(_archiveInfoService, ArchiveTypes.Reserved, serverId))
            {
                FindUnifiedLogEventsOptions conferResultSelector = CreateUnifiedLogEventsOptions(selector, channelIds, ArchiveTypes.Reserved);
                archiveTypes.Add(conferResultSelector);
            }

            AuthInfo authInfo = AuthInfo.GetCurrent();
            FindUnifiedLogEventsResult result = new FindUnifiedLogEventsResult();
            foreach (FindUnifiedLogEventsOptions resultSelectorInfo in archiveTypes)
            {
                // One request per archive type, all with the same server urls and the current auth
                // info.
                UnifiedLogEventsRequest request = new UnifiedLogEventsRequest { ServerUrls = serverUrl, AuthInfo = authInfo, Options = resultSelectorInfo };
                try
                {
                    using (ArchiveConnection archiveEventsReply = new ArchiveConnection(request))
                    {
                        object response;
                        // Only the first object from the connection is read; a null or differently
                        // typed reply, or disposal, skips this archive without merging.
                        if (_isDisposed || (response = archiveEventsReply.GetNextObject()) == null || !(response is FindUnifiedLogEventsResult unifiedLogEvent))
                        {
                            continue;
                        }
                        result = _resultMerger.Merge(result, unifiedLogEvent);
                    }
                }
                catch (Exception exc)
                {
                    // A failing archive is logged and the next archive of the same server is still
                    // tried.
                    ErrorLogger.LogError(exc, "Getting events from a confer server");
                }
            }
            return result;
        }

        /// <summary>
        /// Для определенного сервера создаем запрос в основной архив.
        /// Из конфига MultiServer берем сервер с этим id выполняем запрос.
        /// На этом же сервере пробуем сделать запрос в confer архив, учитывая, что confer текущего сервера существует не во всех случаях, поэтому проверяем
        /// доступен ли на этом сервере confer архив.
        /// </summary>
        /// <param name="selector"></param>
        /// <param name="channelIds"></param>
        /// <param name="serverGuid"></param>
        /// <returns></returns>
        private FindSpecialEventsResult FindSpecialEventsOnServer(SpecialEventsSelector selector, SelectedItemsStrict<Guid> channelIds, Guid serverGuid)
        {
            // Same flow as FindUnifiedLogEventsOnServer, with special-event options and results;
            // the server is found in the config again here.
            NetworkProtocol networkProtocol = AppSession.GetNetworkProtocol();
            ServerUrls serverUrl = _multiServerConfigReader.FindServer(serverGuid).GetServerUrls(networkProtocol);
            AuthInfo authInfo = AuthInfo.GetCurrent();

            List<FindSpecialEventsOptions> archiveTypes = new List<FindSpecialEventsOptions>();
            FindSpecialEventsOptions mainArchiveResultSelector = CreateSpecialEventsOptions(selector, channelIds, ArchiveTypes.Main);
            archiveTypes.Add(mainArchiveResultSelector);

            // Without a listed reserved archive, only the main archive of this server is asked.
            if (IsArchiveTypeAvailable(_archiveInfoService, ArchiveTypes.Reserved, serverGuid))
            {
                FindSpecialEventsOptions conferResultSelector = CreateSpecialEventsOptions(selector, channelIds, ArchiveTypes.Reserved);
                archiveTypes.Add(conferResultSelector);
            }

            FindSpecialEventsResult result = new FindSpecialEventsResult();
            foreach (FindSpecialEventsOptions resultSelectorInfo in archiveTypes)
            {
                SpecialEventsRequest request = new SpecialEventsRequest { ServerUrls = serverUrl, AuthInfo = authInfo, Options = resultSelectorInfo };
                try
                {
                    using (ArchiveConnection archiveEventsReply = new ArchiveConnection(request))
                    {
                        object response;
                        // Disposal or a reply that is null or not a FindSpecialEventsResult skips
                        // this archive.
                        if (_isDisposed || (response = archiveEventsReply.GetNextObject()) == null || !(response is FindSpecialEventsResult))
                        {
                            continue;
                        }
                        FindSpecialEventsResult specialEventsResult = (FindSpecialEventsResult) response;
                        result = _resultMerger.Merge(result, specialEventsResult);
                    }
                }
                catch (Exception exc)
                {
                    ErrorLogger.LogError(exc, "Getting Special Events from a Specific Server");
                }
            }
            return result;
        }

        private static FindSpecialEventsOptions CreateSpecialEventsOptions(SpecialEventsSelector selector, SelectedItemsStrict<Guid> channelIds, ArchiveTypes archiveType)
        {
            // Instead of forwarding StartPosition and PassCount, passes 0 and their sum; with
            // StartPosition 40 and PassCount 20 the options get 0 and 60, the same for every
            // server and archive.
            return new FindSpecialEventsOptions(channelIds, selector.SourceIds, selector.EventDescriptionIds, selector.LeftPoint, selector.RightPoint, selector.Direction, 0, selector.StartPosition + selector.PassCount, selector.Timeout, archiveType, selector.CompareType, selector.TextFilter, selector.FrameCounterComparing);
        }

        private static FindUnifiedLogEventsOptions CreateUnifiedLogEventsOptions(LabelsSearchSelector selector, List<Guid> channelIds, ArchiveTypes archiveType)
        {
            // The server's channel list becomes a strict selective set; the other fields follow
            // the same rule as CreateSpecialEventsOptions, 0 and StartPosition + PassCount.
            return new FindUnifiedLogEventsOptions(SelectedItemsStrict<Guid>.CreateStrictSelective(channelIds), selector.SourceIds, selector.EventDescriptionIds, selector.SubClassIds, selector.TextFilter, selector.LeftPoint, selector.RightPoint, selector.Direction, 0, selector.StartPosition + selector.PassCount, selector.Timeout, archiveType, selector.CompareType);
        }

        private static bool IsArchiveTypeAvailable(ArchiveServerStore archiveInfoService, ArchiveTypes archiveType, Guid serverGuid)
        {
            // Returns false when the server is not in the info cache, its entry is null, or it has
            // no list of available archive types.
            if (!archiveInfoService.GetServerInfoCache().TryGetValue(serverGuid, out ArchiveServerInfo serverInfo))
            {
                return false;
            }
            if (serverInfo == null)
            {
                return false;
            }
            return serverInfo.AvailableArchiveTypes != null && serverInfo.AvailableArchiveTypes.Contains(archiveType);
        }

        /// <summary>
        /// Returns null when the search should go on to the servers; any other value is the final
        /// empty result.
        /// </summary>
        private FindUnifiedLogEventsResult GetEarlyResult(LabelsSearchSelector selector)
        {
            FindUnifiedLogEventsResult result = new FindUnifiedLogEventsResult();
            // Under And, sources and event descriptions both selecting nothing can match no event,
            // so the search stops here.
            bool IsCase1And2AreEmpty = (selector.SourceIds.Nothing && selector.EventDescriptionIds.Nothing && selector.CompareType==ComparisonType.And);
            // With a compare type other than And, any of the five parts selecting nothing stops
            // the search; with Or and an empty channel selection the result is empty, while with
            // And only the case above stops it.
            if(
                (selector.ChannelIds.Nothing || selector.SourceIds.Nothing || selector.EventDescriptionIds.Nothing
                 || selector.LeftPoint.Nothing || selector.RightPoint.Nothing)
                && selector.CompareType != ComparisonType.And || IsCase1And2AreEmpty)//если хотя бы какой то из условий неопределен, то сразу отдаем уже сформированный пустой result
            {
                return _resultMerger.ApplyTextFilters(result, selector);
            }

            // After disposal or without a channel config there is nothing to search, so the empty
            // result is returned.
            if (_isDisposed || !_channelsConfigReader.ConfigExists)
                return _resultMerger.ApplyTextFilters(result, selector);
            
            return null;
        }

        /// <summary>
        /// The selector is rewritten only when the clock is synchronized overall and with this
        /// server's local url; otherwise the caller's selector is used unchanged.
        /// </summary>
        private LabelsSearchSelector PrepareSelectorForServer(Guid serverId, LabelsSearchSelector selector)
        {
            if (!_clock.IsSynchronized())
            {
                return selector;
            }
            ServerUrls serverUrl = _multiServerConfigReader.GetServerUrls(serverId);
            if (!_clock.IsServerSynchronized(serverUrl.LocalUrl))
            {
                return selector;
            }
            var knownIds = from description in _eventDescriptionIndex.TreeEvents()
                select description.GUID;
            // Keeps only requested event description ids that are not among the index's tree
            // events, as a strict selective set of the remaining ids.
            SelectedItemsStrict<Guid> requestedEvents =
                SelectedItemsStrict<Guid>.CreateStrictSelective(selector.EventDescriptionIds.Items.ToList().Where(ev => !knownIds
                    .Contains(ev)));
            // Every other field is copied from the original selector, so only the event
            // description selection differs between servers.
            return new LabelsSearchSelector(selector.ChannelIds, selector.SourceIds, requestedEvents, selector.SubClassIds,
                selector.TextFilter, selector.LeftPoint, selector.RightPoint, selector.Direction, selector.StartPosition,
                selector.PassCount, selector.Timeout, selector.CompareType);
        }
    }
}
