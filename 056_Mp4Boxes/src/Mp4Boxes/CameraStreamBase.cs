using Gardalor;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Basic.Exceptions;
using Basic.Utils.Network;
using PluginContracts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;

namespace Mp4Boxes
{
    /// <summary>
    /// Предоставляет базовую логику управления камерой. Классы, в которых присутствует специфика коммуникации с определённой камерой, называются драйверами.
    /// </summary>
    public abstract class CameraStreamBase : ICancellableWorker, IDisposable
    {
        /// <summary>
        /// Возвращает true, если запрошено прекращение работы драйвера.
        /// </summary>
        bool ICancellableWorker.IsRunning
        {
            get { return this.StopRequested; }
        }

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        public ConnectionParameters Parameters
        {
            get { return this.Connection; }
        }

        /// <summary>
        /// Параметры видеопотока.
        /// </summary>
        public SubStreamParameters SubStream
        {
            get { return this.subStream; }
        }

        /// <summary>
        /// Параметры всех видеопотоков.
        /// </summary>
        public SubStreamParameters[] SubStreams
        {
            get { return this.subStreams; }
        }

        /// <summary>
        /// Тип потока.
        /// </summary>
        public ChannelStreamTypes ActiveStreamTypes
        {
            get { return this.activeStreamTypes; }
            set { this.activeStreamTypes = value; }
        }

        private readonly FrameRateMonitor frameRateMonitor =
            new FrameRateMonitor("DevFrameCame");

        #region Поля

        /// <summary>
        /// Журнал ошибок подключения.
        /// </summary>
        protected readonly ErrorReporter ErrorLog =
            new ErrorReporter(300000, false);

        /// <summary>
        /// Исполнитель цикла приёма кадров.
        /// </summary>
        protected IWorkerRunner Runner;

        /// <summary>
        /// Буфер, используемый для хранения информации о полученном кадре.
        /// </summary>
        protected BufferPool FramePool;

        /// <summary>
        /// Фабрика TCP-клиентов.
        /// </summary>
        protected RtspTcpClientFactory ClientFactory;

        /// <summary>
        /// Признак работы с архивом.
        /// </summary>
        protected readonly bool IsArchive;

        /// <summary>
        /// Признаки получения данных по типам потоков.
        /// </summary>
        protected Dictionary<ChannelStreamTypes, bool> StreamFlags = new Dictionary<ChannelStreamTypes, bool>();

        /// <summary>
        /// Дополнительные параметры видеопотока.
        /// </summary>
        private NameValueCollection additionalParams = new NameValueCollection();

        #endregion

        #region Параметры подключения и формата видеопотока

        /// <summary>
        /// Запрошено прекращение работы.
        /// </summary>
        protected volatile bool StopRequested;
        
        /// <summary>
        /// Идентификатор канала.
        /// </summary>
        protected Guid ChannelId;

        /// <summary>
        /// Параметры соединения с сервером.
        /// </summary>
        protected ConnectionParameters Connection;

        /// <summary>
        /// Параметры видеопотока.
        /// </summary>
        protected SubStreamParameters subStream;

        /// <summary>
        /// Параметры видеопотоков.
        /// </summary>
        protected SubStreamParameters[] subStreams;

        private ChannelStreamTypes activeStreamTypes; //Основной тип потока.

        /// <summary>
        /// Источник кадров драйвера.
        /// </summary>
        protected ParserParametersBase Source;
        
        /// <summary>
        /// Фабрика парсеров.
        /// </summary>
        protected IEntityFactory EntityFactory;

        /// <summary>
        /// Включена регистрация задержек получения кадров.
        /// </summary>
        protected bool LogDelaysEnabled;
        
        /// <summary>
        /// Массив номеров триггеров, которые имеют инверсное состояние, индексация с единицы. 
        /// </summary>
        private int[] inverseInputs;

        /// <summary>
        /// Поток приёма кадров.
        /// </summary>
        private ThreadWorker worker;

        #endregion

        #region Параметры подключения

        /// <summary>
        /// Хост камеры, IP-адрес или имя.
        /// </summary>
        protected string Host;

        /// <summary>
        /// Порт TCP.
        /// </summary>
        protected int Port;

        /// <summary>
        /// Относительный путь запроса.
        /// </summary>
        protected string RelativePath;

        /// <summary>
        /// Базовый адрес запросов.
        /// </summary>
        protected string BaseUrl;

        /// <summary>
        /// Учётные данные для авторизации.
        /// </summary>
        protected NetworkCredential credential;

        #endregion

        #region События

        /// <summary>
        /// Определяет, установлено ли в текущий момент подключение к камере.
        /// </summary>
        private bool isConnected;

        /// <summary>
        /// Событие нового кадра.
        /// </summary>
        public event FrameEventHandler FrameReceived;

        /// <summary>
        /// Событие с сообщением о состоянии канала.
        /// </summary>
        public event ChannelEventHandler Notified;

        /// <summary>
        /// Произошло событие подключения к камере.
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// Произошёл обрыв соединения с камерой.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Завершена работа потока драйвера.
        /// </summary>
        public event EventHandler FlowStopped;

        /// <summary>
        /// Запускается поток драйвера.
        /// </summary>
        public event EventHandler FlowStarting;

        /// <summary>
        /// Устанавливает подключение к камере.
        /// </summary>
        protected abstract bool _ConnectRoutine(CancellationToken cts);

        #endregion

        protected CameraStreamBase(ConnectionParameters connection, SubStreamParameters stream)
        {
            Runner = new CameraFrameReceiver();
            Connection = connection;
            subStream = stream;
            subStreams = new SubStreamParameters[] { stream };
            InitializeParameters();
        }

        protected CameraStreamBase(ConnectionParameters connection, ArchiveSubStreamParameters archiveStream)
        {
            IsArchive = true;
            Runner = new EndOfArchiveFrameReceiver();
            Connection = connection;
            // Archive streams have no sub-stream settings, so a default one is made and subStreams
            // is left null; GetPrimaryStreamType and GetSecondaryStreamType never read its type
            // while IsArchive is set.
            subStream = new SubStreamParameters(default(StreamTypes));
            InitializeParameters();
        }

        protected CameraStreamBase(ConnectionParameters connection, SubStreamParameters[] streams)
        {
            Runner = new CameraFrameReceiver();
            Connection = connection;
            // The first element becomes the active sub-stream; an empty array throws here.
            subStream = streams[0];
            subStreams = streams;
            InitializeParameters();
        }

        #region Настройки

        /// <summary>
        /// Хост и порт камеры.
        /// </summary>
        protected void ResolveAddress(int a_DefaultPort = 80)
        {
            // A secure connection always overrides the caller's default port with 443; an explicit
            // port in the address still wins.
            if (ConnectionParameterExtensions.IsSecure(Connection))
            {
                a_DefaultPort = 443;
            }

            // When the address has no separate host part, the whole address string is used as the
            // host.
            Host = AddressHelper.GetAddressPart(Connection.Address, AddressPart.IpAddress, Connection.Address);
            // Parsing uses the invariant culture so the default port is written without
            // locale-specific formatting.
            if (!int.TryParse(AddressHelper.GetAddressPart(Connection.Address, AddressPart.Port, a_DefaultPort.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                out Port))
            {
                throw new ParsingException("Failed to highlight the address from the specified row: " + Connection.Address);
            }
        }

        #endregion

        #region Задействование

        /// <summary>
        /// Начинает обработку информации IP видеонаблюдения.
        /// </summary>
        public void Start()
        {
            StopRequested = false;
            string actorTag = BuildFlowTag();
            OnFlowStarting();
            worker = ThreadWorker.StartNamed(RunFlow, actorTag);
        }

        #endregion

        #region Прекращение работы с камерой

        /// <summary>
        /// Тег потока кадров для журнала.
        /// </summary>
        private string BuildFlowTag()
        {
            string result = $"ChannelId = {this.ChannelId}, SStype = {GetType().Name}, SSFunctions = {this.activeStreamTypes}, " + $"DevType = {ModelNameRegistry.GetModelName(Connection.DevTypeId)}, Ip = {Connection.Address}";
            bool isArchiveStream = (this.activeStreamTypes & ChannelStreamTypes.ArchiveVideo) != 0;

            // Streams that are neither video nor archive video get only the common part of the
            // tag.
            if (!StreamTypeHelper.IsVideoStream(this.activeStreamTypes) && !isArchiveStream)
            {
                return result;
            }

            // Для видеопотоков дополним информацию о формате видеопотока.
            if (!isArchiveStream)
            {
                string streamType = this.subStream.StreamType.ToString().ToUpper();
                result += $", SteamType = {streamType}";
            }

            // An unknown format is left out; formats without a name in FormatName give an empty
            // value.
            if (this.subStream.StreamFormat != VideoStreamFormats.NotSelected)
            {
                result += $", StreamFormat = {FormatName(this.subStream.StreamFormat)}";
            }

            return result;
        }

        /// <summary>
        /// Ожидает завершения потока приёма кадров с ограничением по времени.
        /// </summary>
        private void WaitForWorker(ThreadWorker a_Process)
        {
            //Дадим секунду на то, чтобы текущие операции с камерой завершились.
            if (!a_Process.WaitFor(1000))
            {
                // After the first second the worker is asked to stop, then given up to 15 more
                // seconds; OnFlowStopped is raised even if it still has not finished.
                a_Process.Stop();

                //Дадим ещё 15 секунд на то, чтобы текущие операции с камерой завершились.
                if (!a_Process.WaitFor(15000))
                {
                    LogHelper.LogDebug(
                        $"Failed to wait for the completion of the flow, id = {a_Process.GetThreadId()}, {a_Process.Name}");
                }
            }

            // FlowStopped fires after waiting whether or not the thread actually ended.
            OnFlowStopped();
            LogHelper.LogTrace(
                $"Frames flow stopped, id = {a_Process.GetThreadId()}, {a_Process.Name}");
        }

        /// <summary>
        /// Завершает работу приема потока.
        /// </summary>
        public void Stop()
        {
            StopRequested = true;

            if (worker != null)
            {
                LogHelper.LogTrace(
                    $"The process stopping the stream of receipt of frames is launched, id = {worker.GetThreadId()}, {worker.Name}.");

                // Archive flows are waited for on the calling thread so Stop returns only after
                // the flow ends; live flows are stopped in the background so the caller is not
                // held for up to 16 seconds.
                if (IsArchive)
                {
                    WaitForWorker(worker);
                }
                else
                {
                    // LongRunning keeps the blocking wait off the shared thread pool.
                    Task task = new Task(StopWorker, worker, TaskCreationOptions.LongRunning);

                    task.Start();
                }

                Notify(new StreamStopPayload());
            }
        }

        #endregion

        private void DisconnectAndFree()
        {
            try
            {
                Notify(new DisconnectingPayload());
                _DisconnectAndFreeRoutine();
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, "Error when freeing resources.");
            }
        }

        void ICancellableWorker.Pause()
        {
            DisconnectAndFree();
        }

        /// <summary>
        /// Принимает нативный звуковой сигнал.
        /// </summary>
        public void PublishSoundFrame(RawSoundFrame frame)
        {
            try
            {
                OnSoundFrame(frame);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error sending sound");
            }
        }

        /// <summary>
        /// Проверяет, предоставляет ли драйвер источник кадров.
        /// </summary>
        /// <returns>Возвращает false, если источник не реализован; при ошибке его создания возвращает true.</returns>
        public bool HasFrameSource()
        {
            // A source that throws while being created still counts as present; only a null result
            // means the driver has none. Out-of-memory errors are passed on.
            try
            {
                return CreateFrameSource() != null;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception)
            {
            }

            // Reached only when CreateFrameSource threw an exception other than
            // OutOfMemoryException.
            return true;
        }

        /// <summary>
        /// Создаёт источник кадров драйвера.
        /// </summary>
        /// <returns>Возвращает NULL, если источник не реализован.</returns>
        protected virtual ParserParametersBase CreateFrameSource() => null;

        /// <summary>
        /// Создаёт источник кадров, если он ещё не задан.
        /// </summary>
        private void EnsureFrameSource()
        {
            if (this.Source == null)
            {
                this.Source = CreateFrameSource();
            }
        }

        /// <summary>
        /// Устанавливает источник кадров и начинает приём кадров.
        /// </summary>
        public void StartReceiving(ParserParametersBase source, CancellationToken cts)
        {
            Source = source;
            ((ICancellableWorker)this).Resume(cts);
        }

        /// <summary>
        /// Принятие кадров с камеры.
        /// </summary>
        void ICancellableWorker.Resume(CancellationToken token)
        {
            try
            {
                // Creates the source only when none was set, so a source passed to StartReceiving
                // is kept; TryConnect clears it before each connection.
                EnsureFrameSource();
                _ReceiveFrames(token);
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (EndOfArchiveException)
            {
                throw;
            }
            catch (Gardalor.IpDevices.Exceptions.UnauthorizedException e)
            {
                ReportUnauthorized(e);
                throw;
            }
            catch (CgiCommandExecutorException e)
            {
                // Authorization failures wrapped by the CGI executor are reported the same way as
                // direct ones; other causes log the inner exception, which may be null.
                if (e.InnerException is Gardalor.IpDevices.Exceptions.UnauthorizedException)
                {
                    ReportUnauthorized(e);
                }
                else
                {
                    LogConnectError(e.InnerException);
                }

                throw;
            }
            catch (Exception e)
            {
                // Any other error is swallowed after requesting a sub-stream change, so the runner
                // decides whether to retry.
                Notify(new SubStreamCommand());
                LogHelper.LogError(e, "Error receiving frames from the camera.");
            }
        }

        /// <summary>
        /// Главный цикл работы потока приёма кадров.
        /// </summary>
        protected void RunFlow(CancellationContext context)
        {
            try
            {
                CancellationToken cts = context.Token;

                //Ожидаем готовности, пока не запрошена отмена.
                while (!cts.IsCancellationRequested && !StreamStartGate.IsReady)
                {
                    ThreadWorker.SleepMilliseconds(RandomHelper.NextInRange(1, 500));
                }

                // A fixed extra half-second pause comes before the runner starts, even when the
                // gate was already ready.
                Thread.Sleep(500);

                Runner.Start(this, cts);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, "Error when performing a flow running with the camera");
            }
        }

        void ICancellableWorker.SetPriority(int priority)
        {
            Notify(new PriorityPayload(priority));
        }

        void ICancellableWorker.Reset()
        {
            Notify(new ResetPayload());
        }

        /// <summary>
        /// Включает режим "Подключено к камере".
        /// </summary>
        void ICancellableWorker.Initialize()
        {
            this.isConnected = true;
            LogHelper.LogTrace("Installed connection.");

            Notify(new ConnectedPayload());

            // Handlers are copied to a local first so a concurrent unsubscribe cannot leave a null
            // between the check and the call.
            var connected = this.Connected;
            connected?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Отмечает разрыв соединения с камерой.
        /// </summary>
        void ICancellableWorker.Shutdown()
        {
            if (isConnected)
            {
                isConnected = false;
                // Flags are reported only on a real transition from connected to disconnected,
                // while Disconnected is raised on every call.
                ReportStreamFlags();
                LogHelper.LogTrace("Connection aborted.");
            }

            var disconnected = this.Disconnected;
            disconnected?.Invoke(this, new EventArgs());
        }

        bool ICancellableWorker.TryCancel(CancellationToken token)
        {
            return TryConnect(token);
        }

        /// <summary>
        /// Определяет, установлено ли подключение к камере.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
        }

        #region IDisposable members

        /// <summary>
        /// Обеспечивает освобождение занятых драйвером ресурсов.
        /// </summary>
        public void Dispose()
        {
            Stop();
            // Stop runs before handlers are cleared so stop messages can still reach subscribers.
            Connected = null;

            Disconnected = null;
            FrameReceived = null;
            Notified = null;
        }

        #endregion

        protected virtual void OnFlowStopped()
        {
            var stopped = this.FlowStopped;
            stopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Сообщает о запуске потока кадров.
        /// </summary>
        protected virtual void OnFlowStarting()
        {
            var handler = this.FlowStarting;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Отправляет событие потери пакетов, если SDK его поддерживает.
        /// </summary>
        protected void CheckPacketLostSupport(object sender, EventArgs e)
        {
            // The packet-lost event is sent only when that type exists in the loaded MacroscopSDK
            // assembly.
            if (Type.GetType("Gardalor.IpDevices.Events.PacketLostEvent, MacroscopSDK") == null)
            {
                return;
            }

            NotifyPacketLost();
        }
        
        /// <summary>
        /// Сообщает о потере пакетов.
        /// </summary>
        public void NotifyPacketLost()
        {
            PacketLostPayload eventArgument = new PacketLostPayload();
            Notify(eventArgument);
        }

        protected void NotifyMotionRegions(Rect[] regions)
        {
            this.StreamFlags[ChannelStreamTypes.MotionDetection] = true;
            Notify(new CameraStreamInfo(regions));
        }

        protected void NotifyMotionDetected()
        {
            this.StreamFlags[ChannelStreamTypes.MotionDetection] = true;
            Notify(new CameraMetadataInfo());
        }

        /// <summary>
        /// Отправляет событие триггера.
        /// </summary>
        protected void NotifyInputChanged(int input, int state)
        {
            StreamFlags[ChannelStreamTypes.IO] = true;

            // Inputs arrive zero-based from the driver while inverseInputs holds one-based
            // numbers; with inverseInputs "2", input 1 is inverted and reported as trigger 2.
            if (inverseInputs.Contains(input + 1))
            {
                // XOR with 1 flips only the lowest bit, so state 0 becomes 1 and 1 becomes 0;
                // other values keep their higher bits.
                state ^= 1; //Инвертировать состояние.
            }

            Notify(new IoStreamInfo(input + 1, state));
        }

        /// <summary>
        /// Отправляет событие изменения состояния выхода.
        /// </summary>
        protected void NotifyOutputChanged(int output, bool state)
        {
            Notify(new OutputStatePayload(output + 1, state));
        }

        /// <summary>
        /// Сообщает, по каким типам потоков были получены данные, и сбрасывает признаки.
        /// </summary>
        protected void ReportStreamFlags()
        {
            bool hasActive = false;
            ChannelStreamTypes activeTypes = 0;

            foreach (KeyValuePair<ChannelStreamTypes, bool> flag in StreamFlags)
            {
                if (flag.Value)
                {
                    hasActive = true;
                    activeTypes |= flag.Key;
                }
            }

            // Nothing is sent when no stream type received data since the last reset.
            if (hasActive)
            {
                StreamFlagsPayload payload = new StreamFlagsPayload();
                ((ICommandHeader)payload).ActiveStreams = activeTypes;
                Notify(payload);
            }

            // Every enum value is reset to false after reporting, so the next report covers only
            // data received since this one.
            foreach (ChannelStreamTypes type in typeof(ChannelStreamTypes).GetEnumValues())
            {
                StreamFlags[type] = false;
            }
        }

        protected void PublishFrame(ChannelStreamTypes type, RawFrame frame)
        {
            RaiseFrame(type, frame);
        }

        protected void PublishPrimaryFrame(RawFrame frame)
        {
            RaiseFrame(GetPrimaryStreamType(), frame);

            if (!this.LogDelaysEnabled)
            {
                return;
            }

            // Delays are registered only when the AllowLogDelays parameter is true; only primary
            // frames are timed.
            frameRateMonitor.RegisterEventNow(frame.TimeStamp);
        }

        protected void PublishChannelFrame(ChannelStreamTypes type, RawFrame frame)
        {
            RaiseFrame(type, frame);
        }

        protected void PublishSecondaryFrame(RawFrame frame)
        {
            RaiseFrame(GetSecondaryStreamType(), frame);
        }

        /// <summary>
        /// Отправляет сообщение о состоянии канала.
        /// </summary>
        public void Notify(IPayload payload)
        {
            RaiseNotified(new MessageBase(payload));
        }

        /// <summary>
        /// Отправляет сообщение о событии камеры.
        /// </summary>
        protected void NotifyRawEvent(RawEvent rawEvent)
        {
            RaiseNotified(new MessageBase(rawEvent));
        }

        /// <summary>
        /// Сообщает о готовности потока.
        /// </summary>
        public void NotifyStreamReady()
        {
            Notify(new StreamReadyPayload());
        }

        /// <summary>
        /// Отправить нативный звуковой сигнал.
        /// </summary>
        protected virtual void OnSoundFrame(RawSoundFrame frame)
        {
        }

        public void NotifyStreamLost()
        {
            Notify(new StreamLostPayload());
        }

        /// <summary>
        /// Получает кадры с камеры и объявляет о получении кадров.
        /// </summary>
        protected abstract void _ReceiveFrames(CancellationToken token);

        /// <summary>
        /// Отключается от камеры и освобождает ресурсы.
        /// </summary>
        protected abstract void _DisconnectAndFreeRoutine();


        /// <summary>
        /// Инициализирует общие параметры драйвера.
        /// </summary>
        private void InitializeParameters()
        {
            this.EntityFactory = new ParserFactory();
            // Buffer pool sizes: 16 MB in total with 524288-byte (512 KB) blocks, shared by
            // received frames.
            this.FramePool =
                SettingsProvider.GetSettings()
                .CreateBufferPool(16*1024*1024,
                    524288);
            this.ClientFactory = SettingsProvider.GetSettings().CreateTcpClientFactory(Connection);

            this.credential = new NetworkCredential(Connection.Login, Connection.Password);
            this.ChannelId = Connection.Id;

            // Every enum value gets an entry up front so the indexers in the Notify and
            // OnFrameReceived methods never meet a missing key. Names that share a value share it.
            foreach (ChannelStreamTypes ft in typeof(ChannelStreamTypes).GetEnumValues())
            {
                this.StreamFlags[ft] = false;
            }

            if (subStream?.AdditionalParams != null)
            {
                // The whole parameter string is lower-cased before parsing, so values as well as
                // keys become lower case; GetAdditionalParam lower-cases the requested key to
                // match.
                string additionalParamsLower = subStream.AdditionalParams.ToLowerInvariant();
                additionalParams = HttpUtility.ParseQueryString(additionalParamsLower);
            }

            //Если установлен этот параметр, регистрируются временные задержки при получении кадров, для отладки.
            LogDelaysEnabled = GetBoolParam("AllowLogDelays");

            this.inverseInputs = ParseInverseInputs();
        }

        /// <summary>
        /// Возвращает признак узкого канала связи.
        /// </summary>
        public bool IsNarrow
        {
            get { return Connection.IsNarrow; }
        }

        /// <summary>
        /// Возвращает признак, что включена поддержка IPv6.
        /// </summary>
        public bool IsIpv6Enabled
        {
            get { return Connection.IsIpv6Enabled; }
        }

        /// <summary>
        /// Возвращает и задает учетные данные.
        /// </summary>
        public NetworkCredential Credential
        {
            get { return this.credential; }
            set { this.credential = value; }
        }

        private string FormatName(VideoStreamFormats format)
        {
            string result;

            switch (format)
            {
                case VideoStreamFormats.Hevc:
                    result = "HEVC - H.265";
                    break;

                case VideoStreamFormats.H264:
                    result = "H264";
                    break;

                case VideoStreamFormats.MJPEG:
                    result = "MJPEG";
                    break;

                case VideoStreamFormats.MPEG4_Part2:
                    result = "MPEG4";
                    break;

                case VideoStreamFormats.MxPeg:
                    result = "MxPEG";
                    break;

                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        protected ChannelStreamTypes GetPrimaryStreamType()
        {
           // Archive frames always go out as archive video, whatever the sub-stream type.
           if (IsArchive) return ChannelStreamTypes.ArchiveVideo;

            return StreamTypeExtensions.ToChannelStreamType(subStream.StreamType);
        }

        protected ChannelStreamTypes GetSecondaryStreamType()
        {
            // Secondary frames of an archive are reported as archive sound.
            if (IsArchive) return ChannelStreamTypes.ArchiveSound;

            return StreamTypeExtensions.ToChannelStreamFlag(subStream.StreamType);
        }

        /// <summary>
        /// Останавливает поток приёма кадров.
        /// </summary>
        private void StopWorker(object obj)
        {
            ThreadWorker task = (ThreadWorker)obj;

            try
            {
                WaitForWorker(task);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e,
                    $"Failed to stop the flow, id = {task.GetThreadId()}, {task.Name}");
            }
        }

        public void UseAlternateRunner()
        {
            Runner = new ShortIntervalFrameReceiver();
        }

        /// <summary>
        /// Отправляет кадр для конкретного потока.
        /// </summary>
        private void RaiseFrame(ChannelStreamTypes type, RawFrame frame)
        {
            OnFrameReceived(new ChannelFrameBase(type, frame));
        }

        /// <summary>
        /// Отправляет события для конкретного потока.
        /// </summary>
        protected void OnFrameReceived(ChannelFrameBase frame)
        {
            // Marks the stream type as having received data for the next ReportStreamFlags call.
            this.StreamFlags[frame.GetStreamType()] = true;

            var frameRec = this.FrameReceived;
            frameRec?.Invoke(this, frame);
        }

        /// <summary>
        /// Отправляет сообщение подписчикам.
        /// </summary>
        protected void RaiseNotified(MessageBase message)
        {
            // While stopping, messages raised on the frame worker thread itself are dropped so
            // subscribers receive nothing from a flow being shut down. Messages from other threads
            // still pass. The worker must already have been started for this check.
            if (StopRequested && Thread.CurrentThread == worker.GetThread())
            {
                return;
            }

            var received = this.Notified;
            received?.Invoke(this, message);
        }

        /// <summary>
        /// Возвращает значение дополнительного параметра или значение по умолчанию.
        /// </summary>
        protected string GetAdditionalParam<T>(string key, T defaultValue)
        {
            //Ключи параметров не чувствительны к регистру.
            key = key.ToLowerInvariant();

            // The default goes through ToString, so GetBoolParam passes defaultValue.ToString()
            // and parses it back, giving the default when the key is absent.
            string result = defaultValue.ToString();
            
            if (!additionalParams.AllKeys.Contains(key))
            {
                return result;
            }
            
            result = additionalParams[key];

            return result;
        }

        /// <summary>
        /// Возвращает логическое значение дополнительного параметра.
        /// </summary>
        protected bool GetBoolParam(string key, bool defaultValue = false)
        {
            var result = this.GetAdditionalParam<string>(key, defaultValue.ToString());

            bool boolResult;
            // bool.TryParse accepts "true"/"false" in any case, so the lower-cased values parse;
            // anything else falls back to the default.
            if (bool.TryParse(result, out boolResult))
            {
                return boolResult;
            }

            return defaultValue;
        }

        protected int GetIntParam(string key, int defaultValue = 0)
        {
            var result = this.GetAdditionalParam<string>(key, defaultValue.ToString());

            int intResult;
            if (int.TryParse(result, out intResult))
            {
                return intResult;
            }

            return defaultValue;
        }
        
        /// <summary>
        /// Парсит номера триггеров с инвертированным состоянием, разделенные запятой. Индексация с единицы.
        /// </summary>
        private int[] ParseInverseInputs()
        {
            var emptyResult = new int[] { };

            // Keys are lower-cased on lookup and the whole parameter string was lower-cased when
            // parsed, so "inverseInputs" matches regardless of how it was written in the stream
            // settings.
            var inverseInputsValue = this.GetAdditionalParam<string>("inverseInputs", string.Empty);

            if (string.IsNullOrWhiteSpace(inverseInputsValue))
            {
                return emptyResult;
            }

            try
            {
                // Numbers are one-based, as NotifyInputChanged compares against input + 1. A
                // single bad entry, for example "1,x", fails the whole list, so no input is
                // inverted and a warning is logged.
                return inverseInputsValue
                    .Split(',')
                    .Select(int.Parse)
                    .ToArray();
            }
            catch
            {
                LogHelper.LogWarning("Can't parse additional param \"inverseInputs\":" + this.subStream.AdditionalParams);
                return emptyResult;
            }
        }

        private void ReportUnauthorized(Exception e)
        {
            Notify(new AuthorizationFailedPayload());
            
            ErrorLog.Report("Authentication", e,
                "* Error connected to the camera: account with such login does not exist, or the password is incorrect.", false);

            LogHelper.LogWarning(
                "* Error connected to the camera: account with such login does not exist, or the password is incorrect.");
        }

        /// <summary>
        /// Установить подключение к камере.
        /// </summary>
        private bool TryConnect(CancellationToken token)
        {
            try
            {
                // Clearing the source forces a fresh one to be created by EnsureFrameSource after
                // each reconnect.
                Source = null;
                Notify(new ConnectingPayload());
                LogHelper.LogWarning("Video flow format: " + subStream.StreamFormat +
                                               ".Sound turning on: " +
                                               Connection.IsSoundOn +
                                               ".Enabling the built-in detector: " + Connection.IsCamMDEnabled +
                                               ".Video Channel number: " +
                                               Connection.ChannelNum +
                                               ".Login: '" + Connection.Login + "'.Password: '" +
                                               "***" +
                                               "'.Address bar: " + Connection.Address);

                return _ConnectRoutine(token);
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (EndOfArchiveException)
            {
                throw;
            }
            catch (WebException e)
            {
                // A 401 is detected from the message text, so authorization failures are told
                // apart from other web errors by that text alone.
                if (e.Message.Contains("401"))
                {
                    ReportUnauthorized(e);
                }
                else
                {
                    // A plain connect failure is only logged; other web errors also send a
                    // connection-failed message.
                    if (e.Status != WebExceptionStatus.ConnectFailure)
                    {
                        Notify(new ConnectionFailedPayload());
                    }

                    LogConnectError(e);
                }
            }
            catch (Gardalor.IpDevices.Exceptions.UnauthorizedException e)
            {
                ReportUnauthorized(e);
            }
            catch (CgiCommandExecutorException e)
            {
                if (e.InnerException is Gardalor.IpDevices.Exceptions.UnauthorizedException)
                {
                    ReportUnauthorized(e);
                }
                else
                {
                    LogConnectError(e.InnerException);
                }
            }
            catch (Exception e)
            {
                // Socket errors are only logged, matching the treatment of connect failures above.
                if (!(e is SocketException))
                {
                    Notify(new ConnectionFailedPayload());
                }

                LogConnectError(e);
            }

            // Every handled failure returns false; out-of-memory, thread abort and end-of-archive
            // are passed on instead.
            return false;
        }

        private static void LogConnectError(Exception e)
        {
            LogHelper.LogError(e, "Error trying to connect to the camera.");
        }
    }
}
