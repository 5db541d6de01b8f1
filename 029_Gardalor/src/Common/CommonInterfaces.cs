/*
 * Declares the shared contracts that device drivers, plug-ins, logging and frame handling are
 * written against: interfaces with no implementation, delegates for callbacks and factories, and a
 * few plain structs. DeviceConnectionFactory creates a device connection, and the
 * BeginConnect/EndConnect pair opens it and yields its capabilities. Streams are then started and
 * stopped per ChannelStreamTypes value, and status and error handlers are attached and detached in
 * pairs. Plug-ins reach host services through IPluginHost, which supplies configuration, archive
 * and scaling services and routes alarms and events by channel. Frame and pixel buffers combine
 * IReferencedData with IDisposable.
 */
namespace Gardalor.Common
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  public interface IRegionProvider
  {
    /// <summary>
    /// Returns the scorer for one region by Guid; the interface fixes no result for an unknown id.
    /// </summary>
    IRegionScorer GetRegion(Guid regionId);
  }

  public interface IDeviceDriver
  {
    Guid Id { get; }
    string Name { get; }
    string Manufacturer { get; }
    void Initialize(IServiceRegistry services);
  }

  public interface IRegionScorer
  {
    /// <summary>
    /// global:: makes System.Windows.Rect resolve from the root namespace, so no nested System
    /// namespace can hide it; the score is a float for that rectangle at the given time.
    /// </summary>
    float ComputeScore(DateTime time, global::System.Windows.Rect region);
  }

  public interface IDeviceConnection
  {
    /// <summary>
    /// Asynchronous pattern pair: the IAsyncResult from BeginConnect goes to EndConnect, which
    /// returns the device's capabilities; the state object comes back through that result.
    /// </summary>
    IAsyncResult BeginConnect(AsyncCallback callback, object state);
    Gardalor.IpDevices.DeviceCapabilities EndConnect(IAsyncResult asyncResult);
    /// <summary>
    /// Handlers go on and off through explicit Add/Remove pairs rather than events; remove with the
    /// same delegate instance that was added.
    /// </summary>
    void AddStatusHandler(SessionEventHandler handler);
    void RemoveStatusHandler(SessionEventHandler handler);
    void AddErrorHandler(DataChangedHandler handler);
    void RemoveErrorHandler(DataChangedHandler handler);
    bool IsStreamSupported(Gardalor.IpDevices.ChannelStreamTypes streamType);
    void StartStream(Gardalor.IpDevices.ChannelStreamTypes streamType);
    void StopStream(Gardalor.IpDevices.ChannelStreamTypes streamType);
    void SendSound(Gardalor.Frames.Sound.RawSoundFrame soundFrame);
    /// <summary>
    /// Going by the declared types, these return the PTZ controller, the digital output controller
    /// and an archive searcher.
    /// </summary>
    IPtzController GetStatusInfo();
    IDigitalOutputController GetDigitalOutputController();
    IArchiveSearcher GetDeviceState();
    void Disconnect();
  }

  public interface ILocalizedNames
  {
    string GetDisplayName();
    string GetDescriptionText();
    string GetShortName();
    string GetCategoryName();
    string GetGroupName();
  }

  public delegate void DataChangedHandler(object sender, ValueEventArgs e);

  public interface IRepository : IComponent
  {
    void Add(IBinaryFrame frame);
    void Remove(Guid id);
    IBinaryFrame Find(Guid id);
  }

  /// <summary>
  /// Request settings are read-write properties beside Send, GetResponse, GetResponseStream and
  /// Reset; ContentLength is a long, so lengths past int range fit.
  /// </summary>
  public interface IHttpStreamSource
  {
    string RequestUrl { get; set; }
    string HostHeader { get; set; }
    long ContentLength { get; set; }
    bool UseKeepAlive { get; set; }
    bool AllowRedirects { get; set; }
    string ContentType { get; set; }
    string Referer { get; set; }
    bool UseChunkedEncoding { get; set; }
    System.Net.ICredentials Credentials { get; set; }
    IHttpResponse GetResponse();
    System.IO.Stream GetResponseStream();
    void Send();
    void Reset();
  }

  public interface IFrameBuffer : Gardalor.IReferencedData, IDisposable
  {
    /// <summary>
    /// Exposes the buffer as a native pointer and a size; Slice takes only a start offset, so the
    /// slice's length is left to the implementation.
    /// </summary>
    IntPtr GetNativePointer();
    int GetSize();
    IFrameBuffer Slice(int offset);
  }

  public delegate void AlarmEventHandler(Guid channelId, Gardalor.RealTimeFrameProviding.RawEvent rawEvent, bool isAlarm);

  public delegate Gardalor.RealTimeFrameProviding.OnvifDeviceCapabilities OnvifCapabilitiesProvider(Gardalor.RealTimeFrameProviding.ConnectionParameters parameters);

  public interface IBinaryStorage
  {
    bool SaveBytes(string key, byte[] data);
    bool Exists(string key);
    byte[] LoadBytes(string key);
  }

  public interface ILogWriter
  {
    string LoggerName { get; }
    void LogInfo(string message);
    void LogWarning(string message);
    void LogError(Exception exception, string message);
    void LogDebug(string message);
    void LogCritical(Exception exception, string message);
    void LogException(Exception exception, string message);
  }

  /// <summary>
  /// Sequential layout keeps the declared field order; three ints align to 4, so Pack = 8 adds no
  /// padding and the struct is 12 bytes. The fields match the obsolete AdditionalNetworkPorts.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct NetworkPortSet
  {
    public int MediaPort;
    public int ControlPort;
    public int EventsPort;
  }

  /// <summary>
  /// Read-only view of one camera's settings; IsUseAlternativeDecoder is bool?, so null is a third
  /// state besides true and false.
  /// </summary>
  public interface ICameraSettings : INamedEntity
  {
    bool IsUseDeviceArchive { get; }
    Guid DevTypeId { get; }
    bool DeviceArchiveSynchronization { get; }
    DeviceStorageType DeviceStorageType { get; }
    bool ArchiveEnabled { get; }
    bool IsIndexatorEnabled { get; }
    bool IsInteractiveSearchEnabled { get; }
    bool IsLegacyInteractiveSearchEnabled { get; }
    bool IsDisabled { get; }
    int AnalyzeTemp { get; }
    bool IsFaceDetectorEnabled { get; }
    bool IsLegacyFaceDetectorEnabled { get; }
    int LegacyFaceDetectorMode { get; }
    string OptionalDeviceName { get; }
    bool IsPTZ { get; }
    bool IsSoundOn { get; }
    bool IsSoundRecOn { get; }
    bool IsTransmitSoundOn { get; }
    bool UseAlternativeStreams { get; }
    bool UseDeinterlacing { get; }
    string CameraBuiltInAnalystSettingsJson { get; }
    string Ip { get; }
    List<Guid> AttachedAnalysts { get; }
    List<Guid> AttachedEventProcessors { get; }
    bool? IsUseAlternativeDecoder { get; }
    string IpAndPort { get; }
    Gardalor.Config.RotationModes MainStreamRotationMode { get; }
    Gardalor.Config.RotationModes AltStreamRotationMode { get; }
    Gardalor.StreamTypes ArchiveStreamType { get; }
    string Password { get; }
    string Login { get; }
    bool IsMotionDetectorEnabled { get; }
    Dictionary<Gardalor.StreamTypes, Gardalor.Config.CameraStreamSettings> StreamsSettings { get; }
  }

  public interface ISettingsSerializer
  {
    T Deserialize<T>(string text);
    string Serialize(object value);
  }

  public delegate Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec OutputSoundCodecFactory(Gardalor.RealTimeFrameProviding.ConnectionParameters parameters);

  /// <summary>
  /// Sequential with Pack = 8: in a 64-bit process the two pointers take 8 bytes each, Stride 4 and
  /// the six shorts 12, for 32 bytes; in 32-bit it is 4+4+4+12 = 24. Reading the plane pointers
  /// needs an unsafe context.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct VideoFrameHeader
  {
    public unsafe short* YPlane;
    public unsafe short* UPlane;
    public int Stride;
    public short Brightness;
    public short Contrast;
    public short Saturation;
    public short Hue;
    public short Sharpness;
    public short Gamma;
  }

  public interface IImageScaler
  {
    /// <summary>
    /// destination and destinationLength are passed by ref, so the call can hand back a different
    /// array and the number of bytes it used.
    /// </summary>
    void Scale(byte[] source, ref byte[] destination, int sourceWidth, int sourceHeight, int sourceStride, int destinationWidth, int destinationHeight, int destinationStride, ref int destinationLength, Gardalor.Services.ScaleQuality quality);
    bool Scale(IVideoFrame source, IVideoFrame destination, Gardalor.Services.ScaleQuality quality);
    FrameData Resize(FrameData source, System.Drawing.Size size, Gardalor.Services.ScaleQuality quality);
    bool Scale(FrameData source, IVideoFrame destination, Gardalor.Services.ScaleQuality quality);
    bool IsRegionChanged(IVideoFrame previous, IVideoFrame current, global::System.Windows.Rect region);
    FrameData Translate(FrameData source, int offsetX, int offsetY);
    FrameData Zoom(FrameData source, double factor);
  }

  public interface IRawDataProvider : IComponent
  {
    byte[] GetRawData(Guid id);
  }

  public delegate SessionInfo SettingsFactory();

  public interface ILogger
  {
    void LogInfo(string message);
    void LogError(Exception exception, string message);
    void LogWarning(string message);
    void LogDebug(string message);
    /// <summary>
    /// Calls to this overload raise a compiler warning; the Exception overload below carries no
    /// such mark.
    /// </summary>
    [Obsolete("LogDebugException is deprecated in 22.08.2013")]
    void LogCritical(string message);
    void LogCritical(Exception exception, string message);
    void LogMessage(string category, string message);
    void LogMessage(string message);
    ILogWriter GetCategoryLogger(string category);
  }

  public delegate void PixelDataHandler(int width, int height, int offset, int stride, byte[] pixels, int bpp);

  public interface IPixelBuffer : Gardalor.IReferencedData, IDisposable
  {
    int GetWidth();
    int GetHeight();
    byte[] GetPixels();
    byte this[int index] { get; set; }
    IPixelBuffer Clone();
    IPixelBuffer Crop(int offset, int length);
  }

  public interface IVideoAnalystHost
  {
    /// <summary>
    /// Context goes in and out as a ContextPair, so an analyst's two context objects travel
    /// together.
    /// </summary>
    ContextPair CreateAnalyst(Guid analystId, IPluginHost2 pluginHost, ContextPair context, object settings, IPluginHost host);
    bool IsAvailable();
    List<Gardalor.Analysis.VideoAnalystZone> GetZones(object settings);
    object GetContext(object settings);
  }

  public interface IPluginHost
  {
    IStatusFlags GetStorage();
    ISystemConfiguration GetSettingsProvider();
    IArchiveService GetScheduler();
    Gardalor.RealTimeFrameProviding.IToStringConverter NameConverter { get; }
    IImageScaler ImageScaler { get; }
    Dictionary<Guid, object> QueryStates(Guid pluginId, List<Guid> ids, object state);
    /// <summary>
    /// Alarms reach a plug-in through the handler registered here; PublishEvent sends a raw event
    /// for a channel the other way.
    /// </summary>
    void SubscribeAlarms(Guid pluginId, Guid channelId, AlarmEventHandler handler);
    void PublishEvent(Guid channelId, Gardalor.RealTimeFrameProviding.RawEvent rawEvent);
    Gardalor.GUI.IGuiScreensInteractionController GetGuiScreens();
  }

  /// <summary>
  /// Two untyped slots; readers cast First and Second to whatever the producer stored there.
  /// </summary>
  public struct ContextPair
  {
    public object First;
    public object Second;
  }

  public interface IPixelBufferFactory : IDisposable
  {
    IPixelBuffer Create(int size);
    IPixelBuffer CreateFrom(byte[] data);
    IPixelBuffer CreateFrom(byte[] data, int offset, int length);
  }

  public interface IChannelLookupProvider : IComponent
  {
    IRegionProvider RegionProvider { get; }
  }

  public interface IEventSource
  {
    string SourceName { get; }
    void Start();
    void Stop();
    void SubscribeEvent(EventHandler<SettingsChangedEventArgs> handler);
    void UnsubscribeEvent(EventHandler<SettingsChangedEventArgs> handler);
  }

  /// <summary>
  /// Builds a connection from the main connection parameters plus an array of sub-stream
  /// parameters.
  /// </summary>
  public delegate IDeviceConnection DeviceConnectionFactory(Gardalor.RealTimeFrameProviding.ConnectionParameters conParameters, Gardalor.RealTimeFrameProviding.SubStreamParameters[] subParameters);

  public struct PluginContextBundle
  {
    public ContextPair Context;
    public ServerInitData Settings;
  }
}
