using Gardalor.Config.CameraStreams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using ServerCore;

using Logger = Logging.Logger;
using NetworkAdapterInfo = Gardalor.NetworkAdapterInfo;
namespace RequestProcessors
{
    /// <summary>
    /// Класс потоковой передачи пакетов через многоадресное вещание
    /// </summary>
    public class MulticastServer : WorkerAgentBase
    {
        /// <summary>
        /// Guards m_activeReaders; every read or change of that list happens under this lock, and
        /// GetActiveFlows copies it so callers can iterate without holding it.
        /// </summary>
        private readonly object _lock = new object();

        private readonly List<MulticastBroadcaster> m_activeReaders = new List<MulticastBroadcaster>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="platformServicesProvider">Для доступа к сервисам сервера</param>
        /// <param name="channelsConfigReader">Читает настройки всех каналов</param>
        /// <param name="ownerObjectName">Название объекта-владельца (используется для логов)</param>
        /// <param name="interfaceName">MAC-адрес сетевого интерфейса для широковещания.</param>
        /// <param name="cameraStreamSettingsProvider">Для получения настроек потоков камер (порт мультикаста)</param>
        public MulticastServer(
            RequestContext platformServicesProvider,
            IChannelsConfigReader channelsConfigReader,
            string ownerObjectName,
            string interfaceName,
            ICameraStreamSettingsProvider cameraStreamSettingsProvider)
            : base(ownerObjectName, true)
        {
            // Both readers are required, but the stream settings provider is not checked here; a
            // null one only fails later in AddNew when a port is requested.
            if (platformServicesProvider == null)
                throw new ArgumentNullException("platformServicesProvider");
            if (channelsConfigReader == null)
                throw new ArgumentNullException("channelsConfigReader");
            m_channelsConfigReader = channelsConfigReader;
            m_cameraStreamSettingsProvider = cameraStreamSettingsProvider;
            var networkInterfaces = platformServicesProvider.GetSecurityServicesProvider().GetNetworkAdapterInterfaces();
            NetworkAdapterInfo networkInterface = null;
            if (!string.IsNullOrEmpty(interfaceName))
            {
                // The configured value is matched against the adapter MAC address, ignoring case,
                // so "AA-BB" and "aa-bb" select the same adapter.
                networkInterface = networkInterfaces.FirstOrDefault(x => x.MacAddress.Equals(interfaceName, StringComparison.InvariantCultureIgnoreCase));
                if (networkInterface == null)
                    Logger.DisplayError("Failed to get a network interface recorded in the configuration.");
            }

            // Reached both when no interface was configured and when the configured one was not
            // found, so a stale setting falls back to automatic choice instead of failing.
            if (networkInterface == null)
            {
                Logger.DisplayInfo("Not specified network interface for multicast broadcasting.Attempt to choose the interface automatically.");
                Logger.DisplayInfo($"Total interfaces found: {networkInterfaces.Count}");
                if (networkInterfaces.Count > 1)
                    Logger.DisplayError("Attention!More than 1 network interface detected, for correct operation, you must specify the network interface for the multicast broadcast in the configurator.");
                // With several adapters the first one listed is used, which may not be the
                // intended network; the error above is the only signal of that.
                networkInterface = networkInterfaces.FirstOrDefault();
                if (networkInterface == null)
                {
                    Logger.DisplayInfo("The appropriate network interface is not found.");
                    throw new Exception("MulticastServer. The appropriate network interface is not found.");
                }
                Logger.DisplayInfo("The network interface was automatically selected.");
            }
            Logger.DisplayInfo("Multicast broadcasting will be made from the network interface " + networkInterface.Description + " (" + networkInterface.ServiceName + ")");
            // Only the first address of the chosen adapter is used as the multicast source; an
            // adapter with no addresses throws here.
            m_ipAddress = networkInterface.IpAddresses[0];
        }

        public string LocalIpAddress => m_ipAddress;
        private readonly string m_ipAddress;
        /// <summary>
        /// Читает настройки всех каналов
        /// </summary>
        private readonly IChannelsConfigReader m_channelsConfigReader;
        private readonly ICameraStreamSettingsProvider m_cameraStreamSettingsProvider;
        readonly StreamActivityRegistry m_registrationList = new StreamActivityRegistry();
        /// <summary>
        /// Поставить камеру на  соответствующий канал и тип потока 
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="source"></param>
        public void SubscribeToFlow(StreamKey channel, Guid source)
        {
            // Not taken under _lock; the registry is expected to handle concurrent calls itself.
            m_registrationList.RecordActivity(channel, source);
        }

        /// <summary>
        /// Удалить запись о потоке канала
        /// </summary>
        /// <param name="channelFlow"></param>
        public void RemoveFlow(StreamKey channelFlow)
        {
            lock (_lock)
            {
                m_registrationList.RemoveStream(channelFlow);
            }
        }
        /// <summary>
        /// Удалить запись о потоке канала
        /// </summary>
        /// <param name="channelId">Guid канала</param>
        /// <param name="flow">Поток</param>
        public void RemoveFlowById(Guid channelId, StreamTypes flow)
        {
            this.RemoveFlow(new StreamKey(channelId, flow));
        }
        /// <summary>
        /// Удалить записи обо всех активных потоках
        /// </summary>
        public void RemoveAllFlows()
        {
            // Iterates a snapshot, so RemoveFlow can change the registry while looping without
            // invalidating the enumeration.
            foreach (var channel in GetActiveFlows())
            {
                this.RemoveFlow(channel);
            }
        }
        /// <summary>
        /// Отписать клиента от потока канала
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="source"></param>
        public void UnsubscribeFromFlow(StreamKey channel, Guid source)
        {
            m_registrationList.RemoveClient(channel, source);
        }
        /// <summary>
        /// Цикл запуска, остановки потоков 
        /// </summary>
        protected override void DoWork()
        {
            try
            {
                // По таймауту останавливаем те, которые перестали отдавать должные кадры
                DeleteStoppedChannelsRegistrations();

                // One snapshot of wanted streams is shared by RemoveUnknown and AddNew so both act
                // on the same view within a cycle.
                var guildes = m_registrationList.GetActiveStreams();

                // Stopping comes before starting so a stream dropped and re-requested between
                // cycles is not treated as already running.
                RemoveUnknown(guildes);
                AddNew( guildes);
                
                // Marks the end of a pass; it runs only if the steps above did not throw.
                m_registrationList.Clear();
            }
            catch (Exception ex)
            {
                ActionLog.LogException(this, ex, "DoWork failed!");
            }
            finally
            {
                // In finally so a failing cycle still waits, keeping the loop at roughly one pass
                // every 300 ms instead of spinning on repeated errors.
                Thread.Sleep(300);
            }
        }
        /// <summary>
        /// Остановить потоки, которых нет в списке
        /// </summary>
        /// <param name="guildes"></param>
        private void RemoveUnknown(List<StreamKey> guildes)
        {
            // Broadcasters running for a stream no client still wants; the snapshot is taken
            // before the lock, so the lookup below may find the sender already gone.
            StreamKey[] inGridNotInList =
                GetActiveFlows().Where(x => !guildes.Contains(x)).ToArray();
            if (!inGridNotInList.Any()) return;


            lock (_lock)
            {
                foreach (var guilde in inGridNotInList)
                {
                    var sender = m_activeReaders.FirstOrDefault(x =>
                         x.GetStreamType() == guilde.GetStreamType() &&
                         x.ChannelId == guilde.ChannelId);
                    if (sender == null)
                        continue;
                    // Unsubscribing before Stop keeps a frame raised during shutdown from calling
                    // back into RemoveFlow for a stream already being removed.
                    if (sender.IsActive)
                    {
                        sender.FrameReceived -= SenderOnFrameReceived;
                        sender.Stop();
                    }
                    m_activeReaders.Remove(sender);
                    Logger.DisplayInfo(
                         $"Stuck {guilde.ChannelId}. flow {guilde.GetStreamType()}.");
                }
            }
        }

        /// <summary>
        /// Запустить потоки по новым гвидам
        /// </summary>
        /// <param name="guildes"></param>
        private void AddNew(List<StreamKey> guildes)
        {
            //Создадим объекты которых не существует
            var inListNotInGrid = guildes.Where(x => !GetActiveFlows().Contains(x))
                .ToArray();
            // Computed outside the lock; the Any check below repeats the test under the lock so a
            // concurrent pass cannot start a second broadcaster for the same key.
            if (!inListNotInGrid.Any()) 
                return;
            lock (_lock)
            {
                foreach (var registration in inListNotInGrid)
                {
                    if (m_activeReaders.Any(x => x.GetStreamType() == registration.GetStreamType() && x.ChannelId == registration.ChannelId))
                        continue;
                    try
                    {
                        var channelConfig =
                            m_channelsConfigReader.FindChannelConfig(registration.ChannelId).ChDef;
                        // Channels with multicast turned off are skipped silently and will be
                        // looked at again on every cycle while a client still wants them.
                        if (!channelConfig.MulticastEnabled)
                            continue;
                        var prefix = base.ObjectName + " " + channelConfig.MulticastGroup;
                        int port =
                            m_cameraStreamSettingsProvider.GetMulticastPort(registration.GetStreamType());
                        var sender = new MulticastBroadcaster(registration.ChannelId,
                            prefix, channelConfig.MulticastGroup, port, LocalIpAddress, registration.GetStreamType());
                        // Added before Start so the stream counts as active even if Start throws a
                        // GardalorException; other exception types leave the loop and reach
                        // DoWork's handler.
                        m_activeReaders.Add(sender);
                        sender.FrameReceived += SenderOnFrameReceived;
                        sender.Start();
                        Logger.DisplayInfo(
                            $"Running channel {registration.ChannelId}. flow {registration.GetStreamType()}.");
                    }
                    catch (GardalorException e)
                    {
                        Logger.DisplayException(e, "Error starting a channel on Multicast broadcast.");
                    }
                }
            }
        }
        /// <summary>
        /// Удалить записи клиентов, не проявлявших активность последние три минуты
        /// </summary>
        private void DeleteStoppedChannelsRegistrations()
        {
            // Clients with no activity in the last 3 minutes (1000*60*3 = 180000 ms) are dropped
            // before the active list is read.
            m_registrationList.RemoveStaleClients(TimeUtils.AddMilliseconds(DateTime.UtcNow, -1000*60*3));
        }

           
        private void SenderOnFrameReceived(object sender, EventArgs e)
        {
            var channel = sender as MulticastBroadcaster;
            if (channel == null) return;
            // A FrameReceived event from a broadcaster removes its stream record from the
            // registry only when no client wants the stream any longer.
            var flow = new StreamKey(channel.ChannelId, channel.GetStreamType());
            if (!m_registrationList.HasClients(flow))
                RemoveFlow(flow);
        }
        /// <summary>
        /// Возвращает список активных потоков
        /// </summary>
        /// <returns></returns>
        public List<StreamKey> GetActiveFlows()
        {
            lock (_lock)
                return new List<StreamKey>(m_activeReaders.Select(x =>
                    new StreamKey(x.ChannelId, x.GetStreamType())));
        }

    }
}
