/*
 * Declares the shared contracts of the common layer: configuration and security-object trees, TCP
 * and HTTP connection creation, PTZ and digital output control, archive search and frame
 * retrieval, database sessions, input controllers, plugin hosting and a registry for services and
 * types. IServerServices, IClientServices and IServiceRegistry act as accessors that hand out the
 * other contracts, such as configuration, archive, TCP factories and translators. Three sequential
 * structs hold raw pointers for memory exchanged with native code, so their field order is part of
 * the contract. Delegates define the callbacks for archive fragments, connection streams, IP
 * changes and stream sessions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.CloudProviding;
using Gardalor.Config;
using Gardalor.Events.Dto;
using Gardalor.InputControllers;
using Gardalor.InputControllers.Actions;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Discovery;
using Gardalor.IpDevices.IO;
using Gardalor.IpDevices.PTZ;
using Gardalor.IpDevices.Registration;
using Gardalor.IpDevices.Storage.Archive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Common
{
	/// <summary>
	/// Channels, servers and systems are keyed by Guid; GetServerIdByChannel followed by
	/// GetSystemIdByServer walks from a channel up to its system, whose names then come from
	/// GetServerName and GetSystemName.
	/// </summary>
	public interface ISystemConfiguration
	{
		bool ConfigExists { get; }

		/// <summary>
		/// Root of the security-object tree; visiting every object means a recursive walk from here
		/// through each node's ChildObject list.
		/// </summary>
		ISecurityObject RootSecObjectDescription { get; }

		bool IsChannelExist(Guid channelId);

		Object FindGeneralPluginSettings(Guid pluginId);

		ContextPair GetFullPluginSettingsForChannel(Guid pluginId, Guid channelId);

		ICameraSettings FindChannel(Guid channelId);

		Guid GetServerIdByChannel(Guid channelId);

		string GetServerName(Guid serverId);

		Guid GetSystemIdByServer(Guid serverId);

		string GetSystemName(Guid systemId);

		IEnumerable<ICameraSettings> GetChannels();

		IEnumerable<ICameraSettings> GetCurrentServerChannels();

		IEnumerable<IFloorPlan> GetPlans();

		IEnumerable<ISecurityObject> GetSecObjects();

		/// <summary>
		/// A caller that omits the argument gets the Firebird configuration, because that is the
		/// parameter's default value.
		/// </summary>
		DatabaseConfig GetDatabaseConfig(ArchiveDatabaseType databaseType = ArchiveDatabaseType.Firebird);
	}

	public interface ITcpClientFactory
	{
		ITcpConnection CreateTcpClient4();

		ITcpConnection CreateTcpClient3(ConnectionParameters conParams);

		/// <summary>
		/// Marked obsolete, so every use raises a compiler warning; the form its message points
		/// callers to is the one taking ConnectionParameters, which in this interface is
		/// CreateTcpClient3.
		/// </summary>
		[Obsolete("CreateTcpClient(bool isNarrow, bool ipv6Enabled) is left for compatibility. Use CreateTcpClient(ConnectionParameters conParams) instead")]
		ITcpConnection CreateTcpClient2(bool isNarrow, bool ipv6Enabled);

		IHttpStreamSource ResolveEndpoint(string address);
	}

	/// <summary>
	/// SetPosition takes zoom as a double while MoveToAbsolute takes it as an int, so a zoom value
	/// cannot be passed from one to the other without converting it.
	/// </summary>
	public interface IAbsolutePtzController : IPtzController
	{
		void SetPosition(int pan, int tilt, double zoom);

		AbsoluteCameraPosition GetAbsolutePosition();

		void MoveToAbsolute(int pan, int tilt, int zoom);

		void StartAutoTrack();

		void StopAutoTrack();

		void StartCalibration();

		void StopCalibration();
	}

	public interface IArchiveSearcher
	{
		/// <summary>
		/// The returned CancellationTokenSource belongs to the started search and gives the caller
		/// the means to signal cancellation; fragments found are delivered through handler with a
		/// start time, end time and fragment list.
		/// </summary>
		CancellationTokenSource StartArchiveSearch(DateTime startTime, DateTime endTime, ArchiveFragmentsHandler handler);

		/// <summary>
		/// forward is a nullable bool, so besides true and false a caller can pass null.
		/// </summary>
		void SeekPlayback(DateTime time, DvrSearchMode mode, bool? forward, double speed);
	}

	public interface IChannelSecObjectPair
	{
		ICameraSettings CurrentChannel { get; }

		ISecurityObject CurrentSecObject { get; }
	}

	/// <summary>
	/// Returns bool; if several handlers are combined into one multicast delegate, only the last
	/// handler's return value reaches the invoker.
	/// </summary>
	public delegate bool ConnectionStreamHandler(ConnectionParameters conParameters, SubStreamParameters subParameters);

	public interface IStatusFlags
	{
		bool IsEnabled { get; }

		bool IsVisible { get; }

		bool IsReadOnly { get; }

		bool IsLocked { get; }
	}

	public interface IDatabaseSessionFactory
	{
		Task<IDatabaseSession> OpenSessionAsync(string connectionString, Guid channelId);
	}

	public interface IBinaryFrame
	{
		BinaryFrameHeader BinaryFrameHeader { get; }

		byte[] BinaryFrameData { get; }

		byte[] ToBytes();
	}

	public interface INamedEntity
	{
		Guid Id { get; }

		string Name { get; }
	}

	public interface IHeatmapSink
	{
		void WriteHeatmap(DateTime time, float[,] values);
	}

	/// <summary>
	/// Disposable, so a session from IDatabaseSessionFactory.OpenSessionAsync should be disposed by
	/// its caller, for example with a using block. Records and blocks are read the same way: count
	/// first, then fetch by offset and count, so 250 records read 100 at a time take offsets 0, 100
	/// and 200.
	/// </summary>
	public interface IDatabaseSession : IDisposable
	{
		Task<int> CountRecordsAsync();

		Task<IEnumerable<PersonInfo>> GetRecordsAsync(int offset, int count);

		Task<PersonInfoDetailed> GetFrameAsync(string id);

		Task<int> CountBlocksAsync();

		Task<IEnumerable<ConnectionCredentials>> GetBlocksAsync(int offset, int count);

		Task<ExtendedConnectionCredentials> GetInfoAsync(string id);
	}

	public interface IVideoFrame : IReferencedData, IDisposable
	{
		DateTime Timestamp { get; }

		Size Resolution { get; }

		int Width { get; }

		int Height { get; }

		IFrameBuffer GetFrameInfo();
	}

	/// <summary>
	/// Assigning this struct copies it, but Entries and Context are references, so every copy
	/// shares the same list and context object; in a default instance both are null.
	/// </summary>
	public struct ServerInitData
	{
		public List<ZoneMap> Entries;

		public BasePerspectiveInitialiseSettings PerspectiveSettings;

		public Object Context;

		public ServerRole Role;
	}

	/// <summary>
	/// ControllerId and ProfileId are separate Guids; GetHotKeyBindings returns a list of pairs
	/// rather than a dictionary, so the same input combination may occur in more than one pair.
	/// </summary>
	public interface IInputController : IDisposable
	{
		Guid ControllerId { get; }

		Guid ProfileId { get; }

		string ControllerName { get; }

		InputControllerAxis GetAxisState();

		List<KeyValuePair<HotInputCombination, ActionTypeBase>> GetHotKeyBindings();

		void Start();

		void Stop();

		event EventHandler<ButtonCodeEventArgs> StatusChanged;

		event EventHandler<ButtonCodeEventArgs> ButtonPressed;

		event EventHandler<AxisValuesEventArgs> ErrorOccurred;

		event EventHandler<PointOfViewEventArgs> ModeChanged;
	}

	public interface IVideoAnalystZoneProvider
	{
		List<VideoAnalystZone> GetZones(Object context);
	}

	public interface IPropertyAccessor : IComponent
	{
		Object GetProperty(Guid objectId, Guid propertyId, Object defaultValue);
	}

	public interface ITextBuffer
	{
		void Append(string text);

		string ReadText();
	}

	/// <summary>
	/// Clone from ICloneable returns Object, so callers cast the copy back to IPlaybackControl
	/// before using it.
	/// </summary>
	public interface IPlaybackControl : IDisposable, ICloneable
	{
		event EventHandler Stopped;

		bool IsRunning { get; }

		EnabledFlag CompareFrames(IVideoFrame first, IVideoFrame second);

		float Volume { get; }

		bool IsMuted { get; }

		bool IsPaused { get; }
	}

	public delegate void IpChangeHandler(ConnectionParameters connectionParameters, DeviceCredentials ipChangeRequiredInfo);

	public interface IStringValidator
	{
		bool IsValidName(string name);

		int GetNameLength(string name);

		bool HasNameConflict(string name);

		string NormalizeName(string name);
	}

	/// <summary>
	/// Arrays are references, so copying this struct shares Devices and BackupDevices with the
	/// original; in a default instance both are null, not empty.
	/// </summary>
	public struct DeviceRegistrationInfo
	{
		public ChannelStreamTypes StreamTypes;

		public DeviceParameters[] Devices;

		public DeviceParameters[] BackupDevices;
	}

	public interface IAnalystStatus
	{
		double Confidence { get; }

		AnalystStatusCodes Status { get; }
	}

	public interface IObjectSink : IComponent
	{
		void SendObject(Object value);
	}

	/// <summary>
	/// Members mirror System.Net.Sockets.TcpClient, with Client exposed as ActiveSocket and
	/// LingerState as Linger; unlike TcpClient's, Linger here has no setter.
	/// </summary>
	public interface ITcpConnection : IDisposable
	{
		int Available { get; }

		Socket ActiveSocket { get; set; }

		bool Connected { get; }

		bool IsBlocking { get; }

		LingerOption Linger { get; }

		bool NoDelay { get; set; }

		int ReceiveBufferSize { get; set; }

		int SendBufferSize { get; set; }

		int ReceiveTimeout { get; set; }

		int SendTimeout { get; set; }

		void Close();

		void Connect(string host, int port);

		NetworkStream GetStream();
	}

	public interface IEventConverter
	{
		EventDtoBase Convert(RawEvent rawEvent);
	}

	/// <summary>
	/// Bundles the server-side services so a component can reach configuration, archive, scaling,
	/// frame creation and channel lookup through one object.
	/// </summary>
	public interface IServerServices
	{
		ISystemConfiguration Configuration { get; }

		IArchiveService Archive { get; }

		IImageScaler Streams { get; }

		IVideoFrameFactory Video { get; }

		IChannelLookupProvider Events { get; }
	}

	public interface ILocalInputControllerSource
	{
		/// <summary>
		/// onlyConnected defaults to true, so callers that want every controller must pass false
		/// explicitly.
		/// </summary>
		Task<IEnumerable<IInputController>> GetInputControllersAsync(bool onlyConnected = true);
	}

	public interface IVideoFrameFactory
	{
		IVideoFrame CreateFrame(DateTime timestamp, Size resolution, int format, int stride, IPixelBuffer buffer);
	}

	/// <summary>
	/// Sequential with Pack = 8, so fields keep declared order; in a 64-bit process Width through
	/// Depth take bytes 0 to 15, Timestamp 16, the three pointers 24, 32 and 40, Format 48, Quality
	/// 52, Scale 56, and OffsetX through Reserved 64 to 91, padded to 96. Reordering, adding or
	/// retyping a field moves these offsets for the native side.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct NativeFrameHeader
	{
		public int Width;

		public int Height;

		public int Channels;

		public int Depth;

		public long Timestamp;

		/// <summary>
		/// The pointers carry no lifetime or length; the memory they address stays valid only while
		/// its owner keeps it, and reading them requires an unsafe context.
		/// </summary>
		public unsafe byte* DataPointer;

		public unsafe byte* PlanePointer;

		public unsafe byte* AuxPointer;

		public int Format;

		public int Quality;

		public double Scale;

		public int OffsetX;

		public int OffsetY;

		public int Count;

		public int Stride;

		public int Sequence;

		public int Flags;

		public int Reserved;
	}

	public interface ISecurityObject : INamedEntity
	{
		List<ICameraSettings> Channels { get; }

		List<ISecurityObject> ChildObject { get; }
	}

	public interface IDigitalOutputController
	{
		void Initialize();

		void Reset();

		DigitalOutputsCapabilities GetCapabilities();

		/// <summary>
		/// Two overloads: one sets an output to a single int state, the other passes it an array of
		/// PortRange values.
		/// </summary>
		void SetOutput(int outputIndex, int state);

		void SetOutput(int outputIndex, PortRange[] ranges);

		List<ResolutionKey> GetOutputStates();
	}

	/// <summary>
	/// In a 64-bit process Index sits at offset 0, four padding bytes follow, ShortBuffer is at 8
	/// and ByteBuffer at 16, giving a size of 24.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct IndexedBufferInfo
	{
		public int Index;

		public unsafe short* ShortBuffer;

		public unsafe byte* ByteBuffer;
	}

	public interface IFloorPlan
	{
		Guid ImageId { get; }

		string Name { get; }

		string GetFullPathToImage();

		/// <summary>
		/// Obsolete, so calling it raises a compiler warning.
		/// </summary>
		[Obsolete("GetSource is deprecated. Don't use!")]
		Object GetSource();
	}

	public interface IClientServices
	{
		/// <summary>
		/// Defaults are 16 MiB for the buffer and 512 KiB per block, so with both defaults 16777216
		/// / 524288 = 32 blocks fit.
		/// </summary>
		IPixelBufferFactory CreateStream(long bufferSize = 16777216L, int blockSize = 524288);

		IBinaryStorage GetSettings();

		ITcpClientFactory CreateClient(ConnectionParameters conParams);

		IRawDataProvider GetDiagnostics();

		IPropertyAccessor GetPropertyAccessor();

		ISystemConfiguration GetSystemConfiguration();
	}

	/// <summary>
	/// In a 64-bit process Pointer is at offset 0, Length 8, Stride 12, Gain 16, Offset 20 and
	/// Threshold 24, padded to a size of 32.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct PixelBufferInfo
	{
		public unsafe byte* Pointer;

		public int Length;

		public int Stride;

		public float Gain;

		public float Offset;

		public float Threshold;
	}

	public interface IPtzController
	{
		void Initialize();

		void Release();

		PtzCapabilities GetCapabilities();

		string[] GetPresetNames();

		void RecallPreset(int presetIndex);

		void Center();

		void Stop();

		void MovePanTilt(int panSpeed, int tiltSpeed);

		void MoveRelative(int pan, int tilt);

		void SetZoomPosition(int position);

		void SetHorizontalSpeed(int speed);

		void SetVerticalSpeed(int speed);

		void SetZoomSpeed(int speed);

		double GetPanAngle();

		double GetTiltAngle();

		void SetZoomLevel(double level);

		void ZoomTele();

		void ZoomWide();

		void MoveToRegion(Point point, Size frameSize);

		void ZoomToRectangle(Rectangle rectangle, Size frameSize);

		void AutoFocus();

		void FocusFar(int speed);

		void FocusNear(int speed);

		void SetFocusSpeed(int speed);

		void SetIrisMode(int mode);

		void GoHome();

		void SetBrightness(int value);

		void SetContrast(int value);

		void SetSaturation(int value);

		void SetWhiteBalance(int value);

		void ResetImageSettings();

		void StartPatrol();

		void StopPatrol();

		void StartTour();

		void StopTour();
	}

	public interface IDeviceIdentifier : IComparable<IDeviceIdentifier>
	{
		VerificationType IdentifyDevice(SettingsRecord settings);
	}

	/// <summary>
	/// T can be covariant even though it appears in a parameter, because IValidator is
	/// contravariant in T and the two flips cancel; a runner of string can therefore be used as a
	/// runner of Object.
	/// </summary>
	public interface IValidationRunner<out T>
	{
		bool Run(IValidator<T> validator, out IEnumerable<string> messages);
	}

	/// <summary>
	/// Contravariant in T, so a validator of Object can be passed wherever a validator of string is
	/// expected.
	/// </summary>
	public interface IValidator<in T>
	{
		bool IsValid(T value);

		IEnumerable<string> GetMessages(T value);
	}

	public delegate void SessionEventHandler(Object sender, StreamFrameEventArgs e);

	/// <summary>
	/// TryGetLicense follows the Try pattern: the bool result says whether licenseInfo was filled.
	/// </summary>
	public interface ILicenseStore
	{
		bool TryGetLicense(out PluginLicenseInfo licenseInfo);

		void SetLicense(PluginLicenseInfo licenseInfo);
	}

	public interface ITextTranslator
	{
		string Translate(string text);
	}

	public interface IServiceResolver : IComponent
	{
		bool TryResolve(string path, out RestResource resource);
	}

	/// <summary>
	/// Register and Unregister methods come in pairs for types, singletons, view types and plugins;
	/// the ForChannels variants limit a registration to the listed channel Guids.
	/// </summary>
	public interface IServiceRegistry : IComponent
	{
		ILogger GetSettingsStore();

		ISettingsSerializer GetSettingsSerializer();

		ILogger GetConfigStore();

		ITextTranslator GetTranslator();

		IRepository GetStyleProvider();

		IClientServices GetClientServices();

		ILocalizedNames GetLicenseSource();

		/// <summary>
		/// The generic constraint means only types implementing IServiceResolver can be registered
		/// here; anything else fails to compile.
		/// </summary>
		void RegisterService<TService>(TService service) where TService : IServiceResolver;

		void RegisterModule(DeviceDescriptor descriptor);

		void RegisterExtension(CameraStreamInfo streamInfo);

		void RegisterType(Type type);

		void RegisterTypeForChannels(Type type, List<Guid> channelIds);

		void UnregisterType(Type type);

		void RegisterSingleton(Type type);

		void UnregisterSingleton(Type type);

		void RegisterKeyedType(Guid key, Type type);

		void RegisterViewType(Type type);

		void UnregisterViewType(Type type);

		void RegisterViewTypeForChannels(Type type, List<Guid> channelIds);

		void RegisterPlugin(Type type);

		void RegisterPluginForChannels(Type type, List<Guid> channelIds);

		void UnregisterPlugin(Type type);

		void UnregisterTypeMapping(Type type);

		void SetLicenseHandler(Guid pluginId, ILicenseStore licenseStore);

		void SetDisplayName(Guid pluginId, string name);

		void SetSessionFactory(Guid pluginId, IDatabaseSessionFactory sessionFactory);

		void SetTextProvider(Guid pluginId, ITextBufferProvider textProvider);

		void RegisterEventConverter(Type eventType, IEventConverter converter);
	}

	public interface ITextBufferProvider
	{
		ITextBuffer GetTextBuffer();
	}

	public interface IPluginHost2
	{
		void Attach(PixelDataHandler handler);

		/// <summary>
		/// argument defaults to null, so Execute can be called with no arguments.
		/// </summary>
		Object Execute(Object argument = null);

		IChannelSecObjectPair GetChannelPair();

		string Name { get; }

		Guid Id { get; }

		string Description { get; }

		string Version { get; }

		Object Context { get; }
	}

	public interface IHttpResponse
	{
		Stream OpenStream();

		HttpStatusCode StatusCode { get; }

		string ReadContent();
	}

	public interface IArchiveService : IComponent, IDisposable
	{
		List<ChannelFilter> FindRecords(bool? isActive, bool includeHidden);

		List<RawChannelInfo> GetChannelInfos(Guid? channelId);

		FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest request);

		FindSpecialEventsResult FindSpecialEventsPaged(FindSpecialEventsRequest request);

		/// <summary>
		/// Returns the frame through out parameters, with frameTime nullable; direction defaults to
		/// Near when omitted.
		/// </summary>
		bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Near);

		Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(FindUnifiedLogEventsRequest request);
	}

	/// <summary>
	/// Receives one batch of found fragments together with the time range it covers.
	/// </summary>
	public delegate void ArchiveFragmentsHandler(DateTime startTime, DateTime endTime, List<ArchiveFragment> fragments);
}
