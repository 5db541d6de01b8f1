 using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.Util;
using JetBrains.Annotations;
using Gardalor.Common;
using Gardalor.CameraAnalytics.Settings;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Connection settings for one camera channel. Most values are fixed at construction; only
  /// credentials and a few flags can be changed later.
  /// </summary>
  public class ConnectionParameters
  {
    #region Fields

    private Guid id;
    /// <summary>
    /// Default loopback address used until a constructor overwrites it. Both constructors assign
    /// it, possibly to null.
    /// </summary>
    private string address = "127.0.0.1";
    private Guid devTypeId = Guid.Empty;
    private bool isSoundOn;
    private bool isTransmitSoundOn;
    private bool isMultiChannelServer;
    private int channelNum;
    private bool isNarrow;
    private bool _isIpv6Enabled;
    private string login;
    private string password;
    private bool isCamMDEnabled;
    private bool isPTZ;
    private bool isIOProcessingOn;
    private readonly PanoramicMode panoramicMode;
    private bool isUseHttpProxyServer;
    private readonly WasherParameters _washerParameters;
    private bool isMulticast;
    private bool isUnicastSuppressed;
    /// <summary>
    /// Empty rather than null when the shorter constructor is used, which leaves multicast off.
    /// </summary>
    private string multicastGroup = string.Empty;

    #endregion Fields

    #region Properties

    public Guid Id { get => id; }

    public string Address { get => address; }

    public bool IsSoundOn { get => isSoundOn; }

    public bool IsTransmitSoundOn { get => isTransmitSoundOn; }

    public bool IsMultiChannelServer { get => isMultiChannelServer; }

    public int ChannelNum { get => channelNum; }

    public bool IsNarrow { get => isNarrow; }

    public bool IsIpv6Enabled => _isIpv6Enabled;

    /// <summary>
    /// The constructors replace a null login with an empty string, but the setter does not, so
    /// assigning null here breaks the NotNull contract.
    /// </summary>
    [NotNull]
    public string Login
    {
      get => login;
      set => login = value;
    }

    [NotNull]
    public string Password
    {
      get => password;
      set => password = value;
    }

    public Guid DevTypeId { get => devTypeId; }

    public bool IsCamMDEnabled { get => isCamMDEnabled; }

    public bool IsPTZ { get => isPTZ; }

    public bool IsIOProcessingOn { get => isIOProcessingOn; }

    public PanoramicMode PanoramicMode { get => panoramicMode; }

    public bool IsUseHttpProxyServer { get => isUseHttpProxyServer; }

    [NotNull]
    public ExternalPortInfoIndexer ExternalNetworkPortStorage { get; private set; }

    /// <summary>
    /// Stored by reference and may be null; it is not copied.
    /// </summary>
    public Dictionary<string, string> ExternalDeviceinformation { get; private set; }

    // ReSharper disable once ConvertToAutoProperty
    [NotNull]
    public WasherParameters WasherParameters => _washerParameters;
	
    public bool SDVideoStabilizationEnabled { get; set; }
    public bool SDVideoCorrectionEnabled { get; set; }

    public bool IsMulticast => isMulticast;
	
    public bool IsUnicastSuppressed => isUnicastSuppressed;
	
    public string MulticastGroup => multicastGroup;

    /// <summary>
    /// Only the extended constructor sets this, so it is false for the shorter one.
    /// </summary>
    public bool PushDeviceChannel { get; private set; }

    public bool IsSecureConnectionEnabled { get; set; }

    /// <summary>
    /// Not set by either constructor, so it stays null until assigned.
    /// </summary>
    public BaseCameraBuiltInAnalystSettings[] EnabledCameraBuiltInAnalystsSettings { get; set; }
    #endregion Properties

    #region Constructors

    /// <summary>
    /// Конструктор параметров подключения к камере.
    /// </summary>
    /// <param name="id">Идентификатор параметров подключения.</param>
    /// <param name="ip">ip-адрес камеры.</param>
    /// <param name="channelNum">Номер канала.</param>
    /// <param name="devTypeId">Тип устройства.</param>
    /// <param name="isMultiChannelServer">Установлена ли поддержка нескольких каналов.</param>
    /// <param name="isNarrow">Установлено ли использование умной ширины камеры.</param>
    /// <param name="isSoundOn">Озвучивать ли события с устройства.</param>
    /// <param name="isTransmitSoundOn">Транслировать ли звук с устройства.</param>
    /// <param name="login">Логин камеры.</param>
    /// <param name="password">
    /// Пароль камеры может быть равен <see langword="null"/>.
    /// </param>
    /// <param name="isCamMDEnabled">Установлен ли видео-аналитик.</param>
    /// <param name="isPTZ">Установлен ли PTZ.</param>
    /// <param name="isIOProcessingOn">Установлено ли добавление событий с I/O.</param>
    /// <param name="isUseHttpProxyServer">Установлено ли использовать HTTP-прокси сервер.</param>
    /// <param name="externalNetworkPorts">Словарь внешних сетевых портов.</param>
    /// <param name="panoramicMode">Тип панорамного объектива.</param>
    /// <param name="washerParameters">Параметры стирателя.</param>
    /// <param name="externalDeviceinformation">Коллекция информации об устройстве внешнего источника видеоданных.</param>
    public ConnectionParameters(
      Guid id,
      string ip,
      int channelNum,
      Guid devTypeId,
      bool isMultiChannelServer,
      bool isNarrow,
      bool isSoundOn,
      bool isTransmitSoundOn,
      [NotNull] string login,
      [NotNull] string password,
      bool isCamMDEnabled,
      bool isPTZ,
      bool isIOProcessingOn,
      bool isUseHttpProxyServer,
      Dictionary<int, ExternalNetworkPortInfo> externalNetworkPorts,
      PanoramicMode panoramicMode,
      [NotNull] WasherParameters washerParameters,
      Dictionary<string, string> externalDeviceinformation,
      bool sdVideoCorrectionEnabled,
      bool sdVideoStabilizationEnabled,
      bool isIpv6Enabled)
    {
      // Every field is assigned directly from its argument; only login and password are
      // normalised.
      this.id = id;
      address = ip;
      this.channelNum = channelNum;
      this.devTypeId = devTypeId;
      this.isMultiChannelServer = isMultiChannelServer;
      this.isNarrow = isNarrow;
      this.isSoundOn = isSoundOn;
      this.isTransmitSoundOn = isTransmitSoundOn;
      // Despite the NotNull annotation, null login and password are replaced with empty strings so
      // the getters never return null after construction.
      this.login = login ?? string.Empty;
      this.password = password ?? string.Empty;
      this.isCamMDEnabled = isCamMDEnabled;
      this.isPTZ = isPTZ;
      this.isIOProcessingOn = isIOProcessingOn;
	    this.isUseHttpProxyServer = isUseHttpProxyServer;
      // The indexer wraps the port dictionary that was passed in; whether it tolerates null
      // depends on ExternalPortInfoIndexer.
      ExternalNetworkPortStorage = new ExternalPortInfoIndexer(externalNetworkPorts);
      this.panoramicMode = panoramicMode;
	    _isIpv6Enabled = isIpv6Enabled;
	    SDVideoCorrectionEnabled = sdVideoCorrectionEnabled;
      SDVideoStabilizationEnabled = sdVideoStabilizationEnabled;
      _washerParameters = washerParameters;
      ExternalDeviceinformation = externalDeviceinformation;
    }

    /// <summary>
    /// Конструктор параметров подключения к камере.
    /// </summary>
    /// <param name="id">Идентификатор параметров подключения.</param>
    /// <param name="ip">ip-адрес камеры.</param>
    /// <param name="channelNum">Номер канала.</param>
    /// <param name="devTypeId">Тип устройства.</param>
    /// <param name="isMultiChannelServer">Установлена ли поддержка нескольких каналов.</param>
    /// <param name="isNarrow">Установлено ли использование умной ширины камеры.</param>
    /// <param name="isSoundOn">Озвучивать ли события с устройства.</param>
    /// <param name="isTransmitSoundOn">Транслировать ли звук с устройства.</param>
    /// <param name="login">Логин камеры.</param>
    /// <param name="password">
    /// Пароль камеры может быть равен <see langword="null"/>.
    /// </param>
    /// <param name="isCamMDEnabled">Установлен ли видео-аналитик.</param>
    /// <param name="isPTZ">Установлен ли PTZ.</param>
    /// <param name="isIOProcessingOn">Установлено ли добавление событий с I/O.</param>
    /// <param name="isUseHttpProxyServer">Установлено ли использовать HTTP-прокси сервер.</param>
    /// <param name="externalNetworkPorts">Словарь внешних сетевых портов.</param>
    /// <param name="panoramicMode">Тип панорамного объектива.</param>
    /// <param name="washerParameters">Параметры стирателя.</param>
    /// <param name="externalDeviceinformation">Коллекция информации об устройстве внешнего источника видеоданных.</param>
    /// <param name="isMulticast">Признак того, что нужно получать видео и аудиоданные через Multicast.</param>
    /// <param name="isUnicastSuppressed">Признак того, что данные моссажы протокола rtsp с сервера по unicast нужно игнорировать.</param>
    /// <param name="multicastGroup">Адрес Multicast группы.</param>
    public ConnectionParameters(
      Guid id,
      string ip,
      int channelNum,
      Guid devTypeId,
      bool isMultiChannelServer,
      bool isNarrow,
      bool isSoundOn,
      bool isTransmitSoundOn,
      [NotNull] string login,
      [NotNull] string password,
      bool isCamMDEnabled,
      bool isPTZ,
      bool isIOProcessingOn,
      bool isUseHttpProxyServer,
      Dictionary<int, ExternalNetworkPortInfo> externalNetworkPorts,
      PanoramicMode panoramicMode,
      [NotNull] WasherParameters washerParameters,
      Dictionary<string, string> externalDeviceinformation,
      bool isMulticast,
      bool isUnicastSuppressed,
      string multicastGroup,
      bool sdVideoCorrectionEnabled,
      bool sdVideoStabilizationEnabled,
      bool isIpv6Enabled,
      bool pushDeviceChannel
      
    ) : this(id, ip, channelNum, devTypeId, isMultiChannelServer, isNarrow,
      isSoundOn, isTransmitSoundOn, login, password,
      isCamMDEnabled, isPTZ, isIOProcessingOn, isUseHttpProxyServer, externalNetworkPorts, panoramicMode, 
      washerParameters, externalDeviceinformation, 
      sdVideoCorrectionEnabled, sdVideoStabilizationEnabled, isIpv6Enabled)
    {
      // Runs after the base constructor, so the multicast settings are layered on top of a fully
      // initialised object. The multicast group is stored even if null.
      this.isMulticast = isMulticast;
      this.isUnicastSuppressed = isUnicastSuppressed;
      this.multicastGroup = multicastGroup;
      PushDeviceChannel = pushDeviceChannel;
    }
    #endregion Constructors
  }
}
