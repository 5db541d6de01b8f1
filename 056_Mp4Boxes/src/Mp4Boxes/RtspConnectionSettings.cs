/*
 * Builds RTSP connection settings from connection and sub-stream parameters, plays archive
 * fragments one after another over RTSP, and supplies H.264 and H.265 SDP media parsers.
 * ArchiveFrameReceiver keeps the parsers it creates once, and on each pass of its loop it builds a
 * new frame source and RTSP connection, connects, tears down and then advances to the next
 * fragment. Its fragment state is CurrentIndex, Fragments, PlaybackStart, ArchiveEnd and
 * Tolerance. SelectNextFragment updates that state and HandleVideoFrame reads it to stamp frames
 * and flag the end of the stream.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using Gardalor.Config;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.IpDevices.Storage.Archive;
using Gardalor.RealTimeFrameProviding;
using Basic.Deprecated;
using Basic.Protocols.RtspRtp.Rtsp;

namespace Mp4Boxes
{
	public sealed partial class RtspConnectionSettings
	{
		public GBitOrder BitOrder;

		/// <summary>
		/// Set only by Init and SetCodec; it stays empty when no audio format is mapped.
		/// </summary>
		public string Codec { get; private set; }
		public string Url { get; set; }
		public bool KeepAlive { get; set; }
		public int TimeoutSeconds { get; set; }
		public bool AutoReconnect { get; set; }
		public bool UseMulticast { get; set; }
		public bool UseHttpTunnel { get; set; }
		public bool ValidateTimestamps { get; set; }
		public int? ChannelLimit { get; set; }
		public int BufferSize { get; set; }
		public VideoStreamFormats VideoFormat { get; set; }
		public RtspProtocolConnectionOrder ConnectionOrder { get; set; }
		public bool UseTcpInterleaved { get; set; }
		public bool AllowRetry { get; set; }
		public string Login { get; set; }
		public string Password { get; set; }
		public string StreamPath { get; set; }
		public string SpropParameters { get; set; }
		public string Range { get; set; }
		public int Port { get; set; }
		public bool IsNarrowStream { get; set; }
		public NetworkStreamType TransportType { get; set; }
		public bool IsIpv6Enabled { get; set; }
		public bool PushDeviceChannel { get; set; }
		public Guid Id { get; set; }
		public bool UseNalUnitValidation { get; private set; }
		public int RetryCount { get; set; }

		/// <summary>
		/// Maps the audio encoding to a lowercase codec token, so AAC gives "mpeg"; any other
		/// value, including video formats, gives an empty string.
		/// </summary>
		public void SetCodec(EncodingFormats encodingFormat)
		{
			switch (encodingFormat)
			{
				case EncodingFormats.G711A:
					Codec = "pcma";
					return;
				case EncodingFormats.G711U:
					Codec = "pcmu";
					return;
				case EncodingFormats.G726:
					Codec = "726";
					return;
				case EncodingFormats.GSMAMR:
					Codec = "amr";
					return;
				case EncodingFormats.AAC:
					Codec = "mpeg";
					return;
				case EncodingFormats.G7221:
					Codec = "g7221";
					return;
				default:
					Codec = string.Empty;
					return;
			}
		}

		/// <summary>
		/// Skips Init, so defaults such as TimeoutSeconds 15 and ConnectionOrder OnlyTCP are not
		/// applied; every member keeps its CLR default.
		/// </summary>
		public RtspConnectionSettings() { }

		public RtspConnectionSettings(ConnectionParameters connectionParams)
		{
			// Init runs first so that the parsed values are not overwritten by defaults.
			Init();
			ParseConnectionParameters(connectionParams);
		}

		public RtspConnectionSettings(ConnectionParameters connectionParams, SubStreamParameters subStreamParameters)
		{
			Init();
			ParseConnectionParameters(connectionParams);
			// May set Range and UseNalUnitValidation; subStreamParameters must not be null.
			ParseAdditionalParameters(subStreamParameters.AdditionalParams);
			VideoFormat = subStreamParameters.StreamFormat;
		}

		/// <summary>
		/// Members not set here, such as Login, Port, BufferSize and Range, keep their CLR defaults
		/// until parsing or callers set them.
		/// </summary>
		private void Init()
		{
			TimeoutSeconds = 15;
			ChannelLimit = null;
			AutoReconnect = true;
			UseMulticast = false;
			UseHttpTunnel = false;
			Codec = string.Empty;
			Url = QueryStringBuilder.Default;
			KeepAlive = false;
			BitOrder = default;
			ConnectionOrder = RtspProtocolConnectionOrder.OnlyTCP;
			VideoFormat = default;
			UseTcpInterleaved = true;
			AllowRetry = true;
		}

		private void ParseConnectionParameters(ConnectionParameters connectionParameters)
		{
			Login = connectionParameters.Login;
			Password = connectionParameters.Password;
			IsNarrowStream = connectionParameters.IsNarrow;
			IsIpv6Enabled = connectionParameters.IsIpv6Enabled;
			PushDeviceChannel = connectionParameters.PushDeviceChannel;
			Id = connectionParameters.Id;
		}

		private void ParseAdditionalParameters(string additionalParams)
		{
			// On null or empty input Range stays null, while a non-empty string without a range
			// key sets it to an empty string.
			if(string.IsNullOrEmpty(additionalParams)) return;

			// Lowercasing makes key lookup case-insensitive, but it also lowercases values, so
			// Range is uppercased again: "Range=clock" ends as "CLOCK".
			additionalParams = additionalParams.ToLowerInvariant();
			var query = System.Web.HttpUtility.ParseQueryString(additionalParams);
			Range = query.AllKeys.Contains("range") ?
				query["range"].ToUpperInvariant() :
				string.Empty;

			if(query.AllKeys.Contains("usenalunitvalidation"))
			{
				// bool.Parse accepts only "true" or "false"; a value such as "1" throws
				// FormatException.
				UseNalUnitValidation = bool.Parse(query["usenalunitvalidation"]);
			}
		}
	}

	public abstract class ArchiveFrameReceiver : ArchivePlaybackStream
	{
		protected ArchiveFrameReceiver(ConnectionParameters connectionParameters, ArchiveSubStreamParameters archiveSubStreamParameters)
			: base(connectionParameters, archiveSubStreamParameters)
		{
		}

		/// <summary>
		/// Runs InitializePlayback before the fragment lookup, which reads CurrentIndex, so
		/// ArchiveEnd matches the first fragment played.
		/// </summary>
		protected override bool _ConnectRoutine(CancellationToken cancellationToken)
		{
			InitializePlayback();
			var fragment = GetFragmentAt(CurrentIndex);
			ArchiveEnd = fragment.EndTime;

			return ConnectBase(cancellationToken);
		}

		protected override void _ReceiveFrames(CancellationToken cancellationToken)
		{
			// The parsers and their handlers are created once and reused for every fragment, while
			// the source and connection are rebuilt on each pass.
			frameParser = CreateFrameParser();
			frameParser.FrameReceived += GetVideoFrameHandler();
			audioParser = CreateAudioParser();
			audioParser.FrameReceived += GetAudioFrameHandler();

			do
			{
				Source = CreateFrameSource();
				rtpParserParameters = Source as RtpParserParameters;
				if (rtpParserParameters == null)
				{
					// The source must be an RtpParserParameters, because its Channels and
					// VideoCodec configure the connection.
					throw new NoNullAllowedException("Failed to convert the type of RTP parser parameters");
				}

				rtspConnection = CreateRtspConnection();
				// The handler is added before Connect so it is in place when the connection is
				// established.
				rtspConnection.AddConnectedHandler(new EventHandler(CheckPacketLostSupport));

				ConfigureRtpChannels(rtpParserParameters.Channels, rtpParserParameters.VideoCodec);

				rtspConnection.Connect(cancellationToken);
				// Each connection is freed before the next fragment is selected and ConnectBase
				// runs again.
				_DisconnectAndFreeRoutine();
			} while (ContinueWithNextFragment(cancellationToken));

			// Reached once no fragment remains or ConnectBase fails, so this method ends by
			// throwing rather than by returning.
			ThrowEndOfArchive();
		}

		protected override void HandleVideoFrame(RawVideoFrame frame)
		{
			CurrentTime = GetCurrentFrameTime();

			// With ArchiveEnd 10:00:00 and a 2 s Tolerance, a frame at 09:59:58.5 gives
			// 10:00:00.5, which ends the stream for this fragment.
			if (CurrentTime.Add(Tolerance) >= ArchiveEnd)
				rtspConnection.EndOfStreamEventOccurred = true;

			frame.TimeStamp = CurrentTime;
			PublishPrimaryFrame(frame);
		}

		protected virtual DateTime GetCurrentFrameTime()
		{
			// The offset in milliseconds is scaled by the playback speed, so an offset of 4000 at
			// speed 2 gives a time 8000 ms after PlaybackStart.
			double milliseconds = PlaybackOffset *

				SubStreamParameters.Speed;
			return PlaybackStart.AddMilliseconds(milliseconds);
		}

		private bool ContinueWithNextFragment(CancellationToken cancellationToken)
		{
			// Short-circuits, so ConnectBase is tried only when a next fragment exists.
			return SelectNextFragment() && ConnectBase(cancellationToken);
		}

		private bool SelectNextFragment()
		{
			// The index is advanced first; if it runs past the cached list, the cursor is
			// refreshed once, and it returns false if there is still no fragment. CurrentIndex
			// stays incremented either way.
			CurrentIndex++;
			if(Fragments.Count <= CurrentIndex)
			{
				Cursor.UpdatePosition();
				Fragments = Cursor.Fragments;
				if(Fragments.Count <= CurrentIndex){
					return false;
				}
			}

			var fragment = Fragments[CurrentIndex]; 
			// Resets the playback window and Tolerance so frame times and the end check follow the
			// new fragment.
			PlaybackStart = fragment.StartTime;
			ArchiveEnd = fragment.EndTime;
			CurrentTime = PlaybackStart;
			Tolerance = GetTolerance();

			return true;
		}
	}

	public class H264SdpMediaParser : RtspSession
	{
		/// <summary>
		/// The default patterns match "m=video" and "m=audio" lines and allow one optional space
		/// around the '='.
		/// </summary>
		public H264SdpMediaParser(bool advancedSetup):
			base("m\\s?=\\s?video", "m\\s?=\\s?audio")
		{
			SetCodecSettings(new H264Settings(advancedSetup));
		}

		public H264SdpMediaParser(string mSectionsContainsVideo, bool advancedSetup)
			: base(mSectionsContainsVideo, "m\\s?=\\s?audio")
		{
			SetCodecSettings(new H264Settings(advancedSetup));
		}

		/// <summary>
		/// Rejects a codec name without "264", ignoring case; when no name matches, that check is
		/// skipped. It also rejects parser type 33, which is logged as MPEG2-TS.
		/// </summary>
		protected override bool ValidateRtpmap(string answer)
		{
			var codecNameMatch = _codecNameRegex.Match(answer);

			if (codecNameMatch.Success)
			{
				string mediaFormat = codecNameMatch.Groups["codecName"].Value;

				if (!ChunkSizeParser.ContainsIgnoreCase(mediaFormat, "264"))
				{
					LogHelper.LogDebug("Wrong video format might be chosen. Expected H264, but device returned - " +
						   mediaFormat);
					return false;
				}
			}

			if (_videoParserType == 33)
			{
				LogHelper.LogWarning("Can't play unsupported MPEG2-TS video.");
				return false;
			}

			return true;
		}

		public override bool ParseFormatParameters(string response)
		{
			string spropParameterSets = "";
			string sps = "";
			string pps = "";

			spropParameterSets = TextParsingHelper.ExtractLineValue(response, "sprop-parameter-sets", new[] { '=' },
				new[] { '%', '?', ' ', ';' });

			if (_advancedRtpParsing)
			{
				// "A,B" gives sps A and pps B; a single value leaves pps empty.
				var splitted = spropParameterSets.Split(',');

				if (splitted.Length < 2)
				{
					sps = splitted[0];
				}
				else
				{
					sps = splitted[0];

					pps = splitted[1];
				}
			}

			// Codec ParameterSets are replaced only when the attribute is found, so earlier sets
			// are kept otherwise; the method returns true in every case.
			if (!string.IsNullOrEmpty(spropParameterSets))
			{
				var sequenceParameterSetByteArray = Base64Helper.Decode(sps);
				var pictureParameterSetByteArray = Base64Helper.Decode(pps);
				((H264Settings)GetCodecSettings()).ParameterSets =
					new H264ParameterSets(sequenceParameterSetByteArray, pictureParameterSetByteArray);
			}

			return true;
		}
	}

	public class H265SdpMediaParser : RtspSession
	{
		public H265SdpMediaParser()
			: base("m\\s?=\\s?video", "m\\s?=\\s?audio")
		{
			SetCodecSettings(new HevcSettings());
		}

		protected override bool ValidateRtpmap(string answer)
		{
			var codecNameMatch = _codecNameRegex.Match(answer);

			if (codecNameMatch.Success)
			{
				var mediaFormat = codecNameMatch.Groups["codecName"].Value;

				// Accepts a codec name containing "265" or "hevc", ignoring case; unlike the H.264
				// parser, there is no parser-type check.
				if (!ChunkSizeParser.ContainsIgnoreCase(mediaFormat, "265")
					&& !ChunkSizeParser.ContainsIgnoreCase(mediaFormat, "hevc"))
				{
					LogHelper.LogDebug("Wrong video format might be chosen. Expected H265 (HEVC), but device returned - " +
						   mediaFormat);
					return false;
				}
			}

			return true;
		}

		public override bool ParseFormatParameters(string response)
		{
			// Only this mode reads sprop-vps, sprop-sps and sprop-pps and replaces ParameterSets;
			// otherwise the method changes nothing and returns true.
			if (_advancedRtpParsing)
			{
				string pps = TextParsingHelper.ExtractLineValue(response, "sprop-pps", new[] { '=' },
					new[] { '%', '?', ' ', ';' });

				string sps = TextParsingHelper.ExtractLineValue(response, "sprop-sps", new[] { '=' },
					new[] { '%', '?', ' ', ';' });

				string vps = TextParsingHelper.ExtractLineValue(response, "sprop-vps", new[] { '=' },
					new[] { '%', '?', ' ', ';' });

				var h265ParameterSetSequence = Base64Helper.Decode(sps);
				var pictureParameterSetByteArray = Base64Helper.Decode(pps);
				var videoParameterSetByteArray = Base64Helper.Decode(vps);
				((HevcSettings)GetCodecSettings()).ParameterSets =
					new HevcParameterSets(h265ParameterSetSequence, pictureParameterSetByteArray,
						videoParameterSetByteArray);
			}
			return true;
		}
	}
}
