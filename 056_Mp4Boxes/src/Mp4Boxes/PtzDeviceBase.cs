/*
 * Base for PTZ camera drivers: it stores connection settings and tracks whether pan/tilt, zoom or
 * focus motion has been started. Operations a driver does not override throw
 * NotSupportedException. The public Start methods treat a zero speed or zero direction as a stop
 * request; otherwise they call the protected Apply hook and then mark that motion active. Stop and
 * the private stop helpers call the Stop...Move hooks only for motion that is marked active and
 * supported by Capabilities. Subclasses also get helpers for speed conversion and default preset
 * names.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Net;
using Gardalor.IpDevices.PTZ;
using Gardalor.RealTimeFrameProviding;
using Basic.Utils.Network;

namespace Mp4Boxes
{

		public abstract partial class PtzDeviceBase : ArchiveReadContext.IPtzControl, ArchiveReadContext.IPtzExtended
		{
				#region Public ...............................................................................

				/// <summary>
				/// Filled by InitPresetNames with "1" up to the given count; null until a subclass
				/// sets it.
				/// </summary>
				protected string[] PresetNames;

				protected ConnectionParameters ConnectionParams;

				/// <summary>
				/// These three flags are set after a successful Apply call and cleared only by the
				/// matching private stop helper; volatile so reads see writes made on other
				/// threads.
				/// </summary>
				private volatile bool _isMoveStarted;

				private volatile bool _isZoomStarted;

				private volatile bool _isFocusStarted;

				#region Public methods .......................................................................

				public abstract string[] ListPresets();

				#endregion

				#region Public members ......................................................................

				/// <summary>
				/// Default web request client; the constructor that takes an IWebRequestClient
				/// replaces it after the ConnectionParameters constructor has run.
				/// </summary>
				protected readonly IWebRequestClient Logger = CgiExecutorHolder.GetDefault();

				protected PtzCapabilities Capabilities = new PtzCapabilities();

				/// <summary>
				/// The source range 100 to 0 is fixed here; ComputeSpeed resets the target range on
				/// every call.
				/// </summary>
				private readonly LinearInterpolator _cameraSpeedProtector = new LinearInterpolator(100d, 0d);

				#endregion

				#region Constructors

				[Obsolete("Используй конструктор с ConnectionParameters")]
				protected PtzDeviceBase() { }

				protected PtzDeviceBase(ConnectionParameters param)
				{
						// ConnectionParams is assigned only by this constructor; the obsolete
						// constructors leave it null.
						ConnectionParams = param;
						// A channel is passed only for multi-channel servers, so IsMultiChannel
						// ends up true exactly in that case. Port and httpPort are passed as null,
						// so HttpPort comes from the address or defaults to 80.
						var channelNum = param.IsMultiChannelServer ? (int?)param.ChannelNum : null;
						CommonConstructor(param.Id, param.Address, param.Login, param.Password, channelNum, null, null, param.IsNarrow, param.IsIpv6Enabled);
				}

				protected PtzDeviceBase(ConnectionParameters param, IWebRequestClient webClient) : this(param)
				{
						Logger = webClient;
				}

				[Obsolete("Устарело от 09.12.2013. Используй конструктор с ConnectionParameters", false)]
				protected PtzDeviceBase(string ip, string login, string password)
				{
						CommonConstructor(Guid.Empty, ip, login, password, null, null, null, false, false);
				}

				[Obsolete("Устарело от 09.12.2013. Используй конструктор с ConnectionParameters", false)]
				protected PtzDeviceBase(string ip, string login, string password, Guid camGuid, int? channel = null, int? port = null, int? httpPort = null)
				{
						CommonConstructor(camGuid, ip, login, password, channel, port, httpPort, false, false);
				}

				#endregion

				#region Properties

				public Guid Id { get; set; }

				public string Address { get; set; }

				public int HttpPort { get; set; }

				public int ChannelNum { get; set; }

				public NetworkCredential Credentials { get; set; }

				public bool IsMultiChannel { get; set; }

				public bool IsNarrow { get; set; }

				public bool IsIpv6Enabled { get; set; }

				protected string Host { get; private set; }

				protected string GetBaseUrl
				{
						// Host keeps the whole ip string given to the constructor, including any
						// port text in it, so the URL targets that exact string.
						get { return "http://" + Host + "/"; }
				}

				protected bool IsPanTiltActive
				{
						get { return _isMoveStarted; }
				}

				protected bool IsZoomActive
				{
						get { return _isZoomStarted; }
				}

				protected bool IsFocusActive
				{
						get { return _isFocusStarted; }
				}
				#endregion

				/// <summary>
				/// Address holds only the IP part of ip, falling back to ip itself, while Host
				/// keeps ip unchanged. The HTTP port is chosen in this order: a non-zero httpPort;
				/// else the port part of ip if it parses as an integer; else port, or 80 when port
				/// is null. Example: httpPort 0, no port part and port null give 80; an unparsable
				/// port part gives the same fallback plus a logged warning.
				/// </summary>
				private void CommonConstructor(Guid camGuid, string ip, string login, string password, int? channel, int? port, int? httpPort, bool isNarrow, bool isIpv6Enabled)
				{
						Id = camGuid;
						Host = ip;
						Credentials = new NetworkCredential(login, password);
						Address = AddressHelper.GetAddressPart(ip, AddressPart.IpAddress, ip);
						IsNarrow = isNarrow;
						IsIpv6Enabled = isIpv6Enabled;
						IsMultiChannel = channel.HasValue;
						if (channel.HasValue)
						{
								ChannelNum = channel.Value;
						}
						// Zero counts as unset, so httpPort 0 falls through to address parsing.
						if (httpPort.HasValue && httpPort.Value != 0)
						{
								HttpPort = httpPort.Value;
								return;
						}
						string portPart = AddressHelper.GetAddressPart(ip, AddressPart.Port, null);
						int parsedPort;
						if (string.IsNullOrEmpty(portPart))
						{
								parsedPort = port ?? 80;
						}
						else if (!int.TryParse(portPart, out parsedPort))
						{
								parsedPort = port ?? 80;
								LogHelper.LogWarning("Can't parse HTTP port for PTZ from - " + ip + ". Using default HTTP port", "{9DF355F4-3E30-4CF9-B7E8-EE9996E35AA0}");
						}
						HttpPort = parsedPort;
				}

				#region Device basic capabilities
				public PtzCapabilities GetCapabilities()
				{
						return Capabilities;
				}

				public virtual void Initialize() { }

				public virtual void Shutdown() { }
				#endregion

				#region PTZ implementation

				public virtual void SetPanSpeed(int speed)
				{
						throw new NotSupportedException();
				}

				public virtual void ResetPanTilt()
				{
						throw new NotSupportedException();
				}

				public virtual void SetPanTiltSpeed(int panSpeed, int tiltSpeed)
				{
						throw new NotSupportedException();
				}

				/// <summary>
				/// Each helper returns early if its motion is not marked active, so calling Stop
				/// while idle sends nothing to the device.
				/// </summary>
				public virtual void Stop()
				{
						StopMove();
						StopZoom();
						StopFocus();
				}

				/// <summary>
				/// Only zero versus non-zero is tested here; the sign and size of each direction
				/// reach ApplyPanTiltMove unchanged. If that hook throws, as the default does,
				/// _isMoveStarted is not set.
				/// </summary>
				public void StartPanTilt(int xMoveDirection, int yMoveDirection)
				{
						if ((xMoveDirection == 0) && (yMoveDirection == 0))
						{
								StopMove();
						}
						else
						{
								ApplyPanTiltMove(xMoveDirection, yMoveDirection);
								_isMoveStarted = true;
						}
				}

				public void StartZoom(int speed)
				{
						if (speed == 0)
						{
								StopZoom();
						}
						else
						{
								ApplyZoomMove(speed);
								_isZoomStarted = true;
						}
				}

				/// <summary>
				/// Same as StartZoom but goes through ApplyZoomTimed; both share the zoom flag, so
				/// StopZoom ends either kind.
				/// </summary>
				public void StartZoomTimed(int speed)
				{
						if (speed == 0)
						{
								StopZoom();
						}
						else
						{
								ApplyZoomTimed(speed);
								_isZoomStarted = true;
						}
				}

				public void StartFocus(int speed)
				{
						if (speed == 0)
						{
								StopFocus();
						}
						else
						{
								ApplyFocusMove(speed);
								_isFocusStarted = true;
						}
				}

				public void StartFocusTimed(int speed)
				{
						if (speed == 0)
						{
								StopFocus();
						}
						else
						{
								ApplyFocusTimed(speed);
								_isFocusStarted = true;
						}
				}

				#region preset variables

				public virtual void GoToPreset(int preset)
				{
						throw new NotSupportedException();
				}

				public virtual void SavePreset(int preset)
				{
						throw new NotSupportedException();
				}

				#endregion

				public virtual double GetPan() { throw new NotSupportedException(); }

				public virtual double GetTilt() { throw new NotSupportedException(); }

				public virtual void SetZoomLevel(double target)
				{
						throw new NotSupportedException();
				}
				public virtual void ZoomTele()
				{
						throw new NotSupportedException();
				}
				public virtual void ZoomWide()
				{
						throw new NotSupportedException();
				}
				public virtual void CenterOnPoint(Point start, Size screenSize)
				{
						throw new NotSupportedException();
				}
				public virtual void ZoomToRectangle(Rectangle rect, Size screenSize)
				{
						throw new NotSupportedException();
				}
				public virtual void PositionToCenterfunction()
				{
						throw new NotSupportedException();
				}
				public virtual void FocusFar(int speed)
				{
						throw new NotSupportedException();
				}
				public virtual void FocusNear(int speed)
				{
						throw new NotSupportedException();
				}
				/// <summary>
				/// Autofocus
				/// </summary>
				public virtual void AutoFocus()
				{
						throw new NotSupportedException();
				}
				public virtual void SetIris(int value)
				{
						throw new NotSupportedException();
				}
				public virtual void SetBacklight(int value)
				{
						throw new NotSupportedException();
				}
				public virtual void SetExposure(int value)
				{
						throw new NotSupportedException();
				}
				public virtual void SetSpeed(int speed)
				{
						throw new NotSupportedException();
				}

				#region tour

				public virtual void StartTour()
				{
						throw new NotSupportedException();
				}

				public virtual void StopTour()
				{
						throw new NotSupportedException();
				}
				#endregion

				public virtual void OpenMenu()
				{
						throw new NotSupportedException();
				}

				public virtual void CloseMenu()
				{
						throw new NotSupportedException();
				}

				public virtual void ConfirmMenu()
				{
						throw new NotSupportedException();
				}

				public virtual void MoveRelative(int pan, int tilt, double zoom)
				{
						throw new NotSupportedException();
				}

				public virtual void SetPanTiltZoom(int pan, int tilt, int zoom)
				{
						throw new NotSupportedException();
				}

				public virtual AbsoluteCameraPosition GetAbsolutePosition() { throw new NotSupportedException(); }

				public virtual void Calibrate()
				{
						throw new NotSupportedException();
				}

				public virtual void RestartDevice()
				{
						throw new NotSupportedException();
				}

				public virtual void SaveSettings()
				{
						throw new NotSupportedException();
				}

				public virtual void LoadSettings()
				{
						throw new NotSupportedException();
				}
				#endregion PTZ implementation


				#region Device methods

				protected virtual void ApplyPanTiltMove(int xMoveDirection, int yMoveDirection)
				{
						throw new NotSupportedException();
				}

				protected virtual void ApplyZoomMove(int speed)
				{
						throw new NotSupportedException();
				}

				protected virtual void ApplyZoomTimed(int speed)
				{
						throw new NotSupportedException();
				}

				protected virtual void ApplyFocusMove(int speed)
				{
						throw new NotSupportedException();
				}

				protected virtual void ApplyFocusTimed(int speed)
				{
						throw new NotSupportedException();
				}

				/// <summary>
				/// These stop hooks do nothing by default, so a driver that starts motion but does
				/// not override them only has its flag cleared.
				/// </summary>
				protected virtual void StopPanTiltMove()
				{ }

				protected virtual void StopZoomMove()
				{ }

				protected virtual void StopFocusMove()
				{ }
				[Obsolete("Устарело от 25.03.2015. Используй GetCamSpeed", false)]
				protected int GetCamSpeedLegacy(int xMove, int minSpeed, int maxSpeed, int percentSpeed = 100, int speedMultiplier = 1, bool keepSign = false)
				{
						return ValueScaler.ScaleValue(xMove, speedMultiplier, percentSpeed, maxSpeed, minSpeed, keepSign);
				}

				/// <summary>
				/// Interpolates the absolute protocolSpeed into the minSpeed-to-maxSpeed range and
				/// rounds to the nearest integer. With keepSign the input's sign is reapplied, so
				/// -50 gives the negated result for 50, and 0 stays 0. Without keepSign the
				/// result's sign comes from the interpolation alone.
				/// </summary>
				protected int ComputeSpeed(int protocolSpeed, int minSpeed, int maxSpeed, bool keepSign = false)
				{
						_cameraSpeedProtector.SetTargetRange(maxSpeed, minSpeed);
						int res = (int)Math.Round(_cameraSpeedProtector.Interpolate(Math.Abs(protocolSpeed)));
						if (keepSign)
						{
								res *= Math.Sign(protocolSpeed);
						}
						return res;
				}

				/// <summary>
				/// The default count of 20 yields names "1" to "20", and invariant culture keeps
				/// the digits independent of locale. A count of 0 gives an empty array; a negative
				/// count throws when the array is allocated.
				/// </summary>
				protected void InitPresetNames(int count = 20)
				{
						PresetNames = new string[count];
						for (int i = 0; i < count; i++)
						{
								PresetNames[i] = (i + 1).ToString(CultureInfo.InvariantCulture);
						}
				}

				private void StopMove()
				{
						// When the device reports no continuous move directions, the flag is left
						// set and no stop is sent.
						if (!_isMoveStarted || Capabilities.SupportedContiniousMoveDirections == 0)
						{
								return;
						}
						StopPanTiltMove();
						_isMoveStarted = false;
				}

				private void StopZoom()
				{
						// Likewise, without continuous zoom support the zoom flag stays set.
						if (!_isZoomStarted || !Capabilities.ContiniousZoomSupports)
						{
								return;
						}
						StopZoomMove();
						_isZoomStarted = false;
				}

				private void StopFocus()
				{
						// Focus follows the same rule, using ContiniousFocusSupports.
						if (!_isFocusStarted || !Capabilities.ContiniousFocusSupports)
						{
								return;
						}
						StopFocusMove();
						_isFocusStarted = false;
				}
				#endregion Device methods
				#endregion
		}
}
