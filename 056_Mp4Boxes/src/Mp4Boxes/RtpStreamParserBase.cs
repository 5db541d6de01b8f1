using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Basic.Parsing.TransportLevel;
using Basic.Protocols.RtspRtp.Rtsp;

namespace Mp4Boxes
{
	public abstract partial class RtpStreamParserBase : ITransportParser
	{
		#region Private data

		public volatile bool StopRequested;

		private EventHandler _connectionLost;

		protected RtspSession Settings;

		protected Stream RtcpStream;

		protected Stream ControlStream;

		protected List<RtpChannel> Channels;

		protected Stream InputStream;

		protected AuthenticationType AuthType;

		protected bool rtcpEnabled;

		protected int rtcpIntervalMs;

		protected double _standardBytes;

		protected int keepAliveIntervalMs;

		protected DeviceDumper sessionInfo;

		protected bool useSecureTransport;

		protected bool logTimestamps;
		#endregion

		#region Construction

		protected RtpStreamParserBase()
		{
		}

		#endregion

		#region Abstract functions
		/// <summary>
		/// Processing of parameters.
		/// </summary>
		public abstract void Parse(ParserParametersBase parameters);

		/// <summary>
		/// Get RTSP package payload prefix
		/// </summary>
		protected abstract byte[] BuildKeepAlivePacket(RtpChannel channel);

		/// <summary>
		/// Reception and processing of messages.
		/// </summary>
		/// <param name="token">Token for reading stopping.</param>
		public abstract void RunAsync(CancellationToken token);
		#endregion

		#region Virtual functions

		public virtual ParserType ParserType
		{
			get
			{
				return ParserType.RtpParser;
			}
		}

		public void AddClosedHandler(EventHandler a)
		{
			var current = _connectionLost;
			EventHandler comparand;
			do
			{
				comparand = current;
				var append = (EventHandler)Delegate.Combine(comparand, a);
				current = Interlocked.CompareExchange(ref _connectionLost, append, comparand);
			} while ((object)current != comparand);
		}

		public void RemoveClosedHandler(EventHandler a)
		{
			var current = _connectionLost;
			EventHandler comparand;
			do
			{
				comparand = current;
				var remove = (EventHandler)Delegate.Remove(comparand, a);
				current = Interlocked.CompareExchange(ref _connectionLost, remove, comparand);
			} while ((object)current != comparand);
		}

		protected virtual void OnClosed()
		{
			var handler = _connectionLost;
			if (handler == null)
			{
				return;
			}
			handler(this, EventArgs.Empty);
		}

		protected virtual bool IsNextSequence(int currentNumber, int previousNumber)
		{
			return (ushort)(currentNumber - previousNumber) == 1;
		}

		protected bool IsSequenceValid(RtpPacket header, RtpChannel channel)
		{
			if (IsNextSequence(header.SequenceNumber, channel.ExtraParameters[header.PayloadType]))
			{
				return false;
			}

			bool sequenceNotCheckedByAnotherStream = false;

			foreach (KeyValuePair<int, int> mPreviousPackageNumber in channel.ExtraParameters)
			{
				if (mPreviousPackageNumber.Key == header.PayloadType)
				{
					continue;
				}

				int anotherPN = mPreviousPackageNumber.Value;
				if (IsNextSequence(header.SequenceNumber, anotherPN))
				{
					sequenceNotCheckedByAnotherStream = true;
					break;
				}
			}

			return !sequenceNotCheckedByAnotherStream;
		}

		protected virtual void SendKeepAlive()
		{
			if (Settings.KeepAliveDisabled)
			{
				return;
			}

			if (!Settings.UseKeepAlive)
			{
				return;
			}

			if (!Timeouts.CheckTimeout(ref lastKeepAliveTick, keepAliveIntervalMs, false))
			{
				return;
			}

			var autorization = String.Empty;
			if (AuthType != AuthenticationType.None)
			{
				autorization = RtspConnectionBase.BuildAuthorizationValue("GET_PARAMETER", AuthType, Settings.Login, Settings.Password, Settings);
			}

			var request = string.Format("GET_PARAMETER {0} RTSP/1.0\r\nCSeq: {1}\r\nSession: {2}\r\n{3}\r\n"
				, Settings.RequestUri
				, Settings.CSeq++
				, Settings.SessionId
				, autorization);

			try
			{
				byte[] responseBuffer;

				if (!Settings.UseHttpTunnel)
				{
					responseBuffer = Encoding.ASCII.GetBytes(request);
					if (ControlStream == null)
					{
						return;
					}

					ControlStream.Write(responseBuffer, 0, responseBuffer.Length);
				}
				else
				{
					request = Base64Helper.Encode(request);
					var reqPref = RtspHttpTunnel.BuildTunnelPostRequest(AuthType, Settings, Encoding.ASCII.GetBytes(request).Length);
					using (TcpClient secureClient = TcpClientFactory.Create(false, useSecureTransport))
					{
						secureClient.Connect(Settings.ServerHost, Settings.ServerPort);

						NetworkStream netStream = secureClient.GetStream();
						responseBuffer = Encoding.ASCII.GetBytes(reqPref);
						netStream.Write(responseBuffer, 0, responseBuffer.Length);
						responseBuffer = Encoding.ASCII.GetBytes(request);
						netStream.Write(responseBuffer, 0, responseBuffer.Length);

						StreamReader resp = new StreamReader(netStream);
						string line;
						var answer = String.Empty;
						while ((line = resp.ReadLine()) != null)
						{
							answer += line;
						}

						if (!answer.Contains("200"))
						{
							LogHelper.LogWarning("{7E13A169-ED70-4734-9B41-AB0CF62CC66B}");
						}
					}
				}
			}
			catch (Exception e)
			{
				LogHelper.LogError(e, "Error when sending Keepalive via RTSP: \n");
			}
			keepAliveIntervalMs = Settings.SessionTimeout * random.Next(5, 8) / 10 * 1000;
		}

		/// <summary>
		/// Generates and sends RTCP packets depending on the settings.
		/// </summary>
		/// <param name="dataStream">Data stream.</param>
		protected void SendRtcpReports(Stream dataStream)
		{
			if (Settings.RtcpReportsDisabled)
			{
				return;
			}

			if (!rtcpEnabled)
			{
				return;
			}

			if (!Timeouts.CheckTimeout(ref lastRtcpTick, rtcpIntervalMs, false))
			{
				return;
			}

			int totalLength = 0;
			int count = 0;
			foreach (RtpChannel channel in Channels)
			{
				RtpStatistics rr;

				if (!channelStats.TryGetValue(channel.ChannelId, out rr))
				{
					continue;
				}

				int lostPackages = (int)((long)(rr.MaxExtendedSequence - rr.MinExtendedSequence) - (long)rr.Cycles);
				if (lostPackages > 8388607)
				{
					lostPackages = 8388607;
				}
				else if (lostPackages < 0)
				{
					if (lostPackages < -8388608)
					{
						lostPackages = 8388608;
					}
					lostPackages &= 0xffffff;
				}

				uint curDiffPackages = rr.MaxExtendedSequence - rr.IntervalStartSequence;
				uint newDiffPackages = curDiffPackages - rr.PacketsInInterval;
				byte fractionLostPackages;
				if (curDiffPackages == 0)
				{
					fractionLostPackages = 0;
				}
				else
				{
					fractionLostPackages = (byte)((newDiffPackages << 8) / curDiffPackages);
				}	
				
				uint lastReceivedPackageTime = rr.SenderNtpSeconds;
				uint delta = rr.SenderRtpTimestamp;

				uint lsr = ((lastReceivedPackageTime & 0xffff) << 16) | (delta >> 16);

				NtpTimestamp nowTs = rr.SenderReportTime;
				var todayTs = NtpTimestamp.Now();

				// delay since the last sender report in units of 1/65536 seconds
				if (todayTs.Microseconds < nowTs.Microseconds)
				{
					todayTs.Microseconds += 1000000;
					todayTs.Seconds -= 1;
				}

				NtpTimestamp diffTime = new NtpTimestamp
				{
					Seconds = todayTs.Seconds - nowTs.Seconds,
					Microseconds = todayTs.Microseconds - nowTs.Microseconds,
				};

				uint dlsr;

				if (lsr == 0)
				{
					dlsr = 0;
				}
				else
				{
					dlsr = (uint)((diffTime.Seconds << 16) | ((((diffTime.Microseconds << 11) + 15625) / 31250) & 0xffff));
				}

				rr.ResetInterval();

				ReceiverReportPacket dataPacket = new ReceiverReportPacket(SenderSsrc, new ReportBlock[]
				{
					new ReportBlock
					{
						SourceSsrc = rr.Ssrc,
						FractionLost = fractionLostPackages,
						HighestSequence = rr.MaxExtendedSequence,
						Jitter = rr.Jitter,
						CumulativeLost = lostPackages,
						LastSenderReport = lsr,
						DelaySinceLastSenderReport = dlsr
					}
				});

				MemoryStream ms = new MemoryStream();
				var payload = BuildKeepAlivePacket(channel);
				if (payload != null)
				{
					ms.Write(payload, 0, payload.Length);
				}
				dataPacket.WriteTo(ms);

				SdesPacket response = new SdesPacket
				{
					Chunks = new ModbusPacket[]
					{
						new ModbusPacket
						{
							Identifier = SenderSsrc,
							Elements = new SdesItem[] { new CnameSdesItem(Dns.GetHostName()) }
						}
					}
				};
				response.WriteTo(ms);

				var bytes = ms.ToArray();
				if (payload != null)
				{
					var pkgSize = bytes.Length - payload.Length;
					bytes[2] = (byte)(pkgSize >> 8);
					bytes[3] = (byte)(pkgSize);
				}
				totalLength += bytes.Length;
				count++;

				try
				{
					if (dataStream == null)
					{
						return;
					}

					if (Settings.EncodeRtcpBase64)
					{
						var mime64 = Encoding.UTF8.GetBytes(Convert.ToBase64String(bytes));
						dataStream.Write(mime64, 0, mime64.Length);
					}
					else
					{
						dataStream.Write(bytes, 0, bytes.Length);
					}
				}
				catch (Exception e)
				{
					LogHelper.LogError(e, "Error when sending data Camera via RTCP: \n");
				}
			}

			if (count > 0)
			{
				totalLength /= count;
			}
			else
			{
				totalLength = 52;
			}

			double nextCheckingTimeInMs = ((double)totalLength * 1000 / _standardBytes);

			if (nextCheckingTimeInMs < 5000)
			{
				nextCheckingTimeInMs = 5000;
			}

			nextCheckingTimeInMs = nextCheckingTimeInMs * random.Next(1, 4) / 2;
			rtcpIntervalMs = (int)(nextCheckingTimeInMs / 1.21828);
		}

		protected readonly uint SenderSsrc = (uint)RandomHelper.NextInt();

		protected readonly Random random = new Random(RandomHelper.NextInt());

		protected readonly Dictionary<int, RtpStatistics> channelStats = new Dictionary<int, RtpStatistics>();

		/// <summary>
		/// The time sending last RTCP packet.
		/// </summary>
		protected int? lastRtcpTick = Environment.TickCount;

		/// <summary>
		/// The time sending last Keepalive packet.
		/// </summary>
		protected int? lastKeepAliveTick = Environment.TickCount;

		#region ILogger
		protected readonly FrameRateMonitor rtpLogger = new FrameRateMonitor("DevRtpStreamParser");
		#endregion
		#endregion
	}
}
