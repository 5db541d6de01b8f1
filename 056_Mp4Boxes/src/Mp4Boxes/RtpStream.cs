using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Basic.Exceptions;

namespace Mp4Boxes
{
	public class RtpStream : RtpStreamParserBase
	{
		#region Private data

		private const int BufferLimit = 1024 * 100;

		private int _bufferSize;

		private bool _provideParameters;

		private readonly byte[] _packageEnd = new byte[2] { 10, 36 };

		private readonly byte[] NextPayloadStart = new byte[1] { 36 };

		#endregion

		#region Public functions

		public void EnableProcessing()
		{
			_provideParameters = true;
		}

		/// <summary>
		/// Initial processing of parameters.
		/// </summary>
		public override void Parse(ParserParametersBase parameters)
		{
			var cast = parameters as RtpParserParameters;
			if (cast != null)
			{
				Settings = cast.VideoCodec;
				useSecureTransport = Settings.UseSecureTransport;
				InputStream = cast.InputStream;
				RtcpStream = cast.RtpStream;
				Channels = cast.Channels;
				AuthType = cast.Authentication;
				ControlStream = cast.RtcpStream;
				logTimestamps = cast.IsEnabled;
			}
		}

		#endregion

		#region Private functions

		private void EnsureBytes(byte[] data, ref int offset, ref int length, int needLength)
		{
			while (length - offset < needLength)
			{
				var available = length - offset;
				Buffer.BlockCopy(data, offset, data, _bufferSize, available);
				offset = _bufferSize;
				length = _bufferSize + available;

				var readSize = BufferLimit - length;
				if (readSize == 0)
				{
					throw new DataSizeOutOfRangeException("Buffer reached the limit");
				}

				var size = InputStream.Read(data, length, readSize);
				if (size == 0)
				{
					throw new EndOfStreamException("The end of the flow will reach");
				}

				length += size;
			}
		}

		protected virtual void OnRtcpData(byte[] buffer, int payloadToCopyOffset, int payloadToCopyLength)
		{
		}

		public override void RunAsync(CancellationToken token)
		{
			var errorReporter = new ErrorReporter(1800000, false);
			int sequenceErrorsLogged = 0;
			int extensionErrorsLogged = 0;
			int sizeErrorsLogged = 0;

			int bitrate = Settings.Bitrate == 0 ? 500 : Settings.Bitrate;
			_standardBytes = 0.05 * bitrate * 1024d / 8d;
			rtcpIntervalMs = 2500;
			if (Settings.SessionTimeout != 0)
			{
				keepAliveIntervalMs = Settings.SessionTimeout / 2 * 1000;
			}
			else
			{
				Settings.UseKeepAlive = false;
			}
			rtcpEnabled = !Settings.DisableRtcp;

			int length = 0;
			int maxChannelId = Channels.Max(x => Math.Max(x.ChannelId, x.ClockRate));
			_bufferSize = Channels.Max(x => x.ConfigBytes != null ? x.ConfigBytes.Length : 0);

			var data = new byte[BufferLimit];
			var packet = new RtpPacket();
			var payload = new ByteBuffer(data, 0, 0);
			var extension = new ByteBuffer(data, 0, 0);

			while (!token.IsCancellationRequested && !StopRequested && (length = InputStream.Read(data, _bufferSize, BufferLimit - _bufferSize)) > 0)
			{
				int offset = _bufferSize;
				length += _bufferSize;
				while (offset < length)
				{
					if (Settings.ReportsEnabled)
					{
						SendRtcpReports(RtcpStream);
						SendKeepAlive();
					}

					EnsureBytes(data, ref offset, ref length, 4);

					if (data[offset] == 36)
					{
						offset++;
						byte channelId = data[offset];
						if (channelId > maxChannelId)
						{
							continue;
						}

						int packetSize = data[offset + 1] << 8 | data[offset + 2];
						if (packetSize <= 0)
						{
							string message = string.Format("Invalid package size {0}", packetSize);
							if (sizeErrorsLogged < 1)
							{
								LogHelper.LogDebug(message);
								sizeErrorsLogged++;
							}
							errorReporter.Report("BadBodySize", message, false);
							continue;
						}

						offset += 3;

						if (!Channels.Any(x => x.ChannelId == channelId))
						{
							OnUnknownChannel(channelId);
							rtcpEnabled = Channels.Any(x => x.ClockRate == channelId);
							if (rtcpEnabled)
							{
								EnsureBytes(data, ref offset, ref length, packetSize);
								try
								{
									var rtcpData = new MemoryStream(data, offset, packetSize);
									while (rtcpData.Position < rtcpData.Length)
									{
										RtcpPacket rtcpPacket = RtcpPacket.Parse(rtcpData);
										var senderReport = rtcpPacket as SenderReportPacket;
										if (senderReport != null)
										{
											RtpStatistics senderStatistics = channelStats.Values.FirstOrDefault(x => x.Ssrc == senderReport.Ssrc);
											if (senderStatistics != null)
											{
												senderStatistics.UpdateSenderReport(senderReport.NtpSeconds, senderReport.NtpFraction, senderReport.RtpTimestamp);
											}
										}
										else if (rtcpPacket is RtcpByePacket)
										{
											LogHelper.LogDebug("The camera completes the connection according to RTCP");
											return;
										}
									}
								}
								catch (Exception e)
								{
									LogHelper.LogException(e, "RTCP Parsing Error");
								}
								offset += packetSize;
							}
							continue;
						}

						OnPacketHeaderMatched();
						EnsureBytes(data, ref offset, ref length, RtpPacket.DefaultBufferSize);
						packet.Parse(data, offset, RtpPacket.DefaultBufferSize);
						if (packet.Version != 2 || packetSize < packet.HeaderLength)
						{
							if (offset > 1)
							{
								offset -= 2;
							}
							continue;
						}

						offset += packet.HeaderLength;
						EnsureBytes(data, ref offset, ref length, packetSize - packet.HeaderLength);

						RtpStatistics statistics;
						if (!channelStats.TryGetValue(channelId, out statistics))
						{
							statistics = new RtpStatistics(packet.Ssrc);
							channelStats.Add(channelId, statistics);
						}

						int clockRate;
						if (Settings.ClockRates.TryGetValue(packet.PayloadType, out clockRate))
						{
							statistics.ProcessPacket(packet.SequenceNumber, packet.Timestamp, clockRate, true);
						}

						foreach (RtpChannel channel in Channels)
						{
							if (channel.ChannelId != channelId)
							{
								continue;
							}

							bool firstPacket = false;
							if (channel.ExtraParameters.ContainsKey(packet.PayloadType))
							{
								if (IsSequenceValid(packet, channel))
								{
									if (channel.PayloadType == packet.PayloadType)
									{
										channel.Profile(null, false, 0d);
									}

									string message = string.Format("Violation of the sequence in the RTP, the type of load {0}, Previous value {1}, present value {2}", packet.PayloadType, channel.ExtraParameters[packet.PayloadType], packet.SequenceNumber);
									if (sequenceErrorsLogged < 1)
									{
										LogHelper.LogDebug(message);
										OnClosed();
										sequenceErrorsLogged++;
									}
									errorReporter.Report("RtpSequenceFailure", message, false);
								}
								channel.ExtraParameters[packet.PayloadType] = packet.SequenceNumber;
							}
							else
							{
								firstPacket = true;
								channel.ExtraParameters.Add(packet.PayloadType, packet.SequenceNumber);
							}

							if (channel.PayloadType != packet.PayloadType)
							{
								continue;
							}

							int extensionLength = 0;
							int extensionSize = 0;
							if (packet.HasExtension)
							{
								int packetBodyLength = packetSize - packet.HeaderLength;
								extensionSize = packetBodyLength >= 4 ? (data[offset + 2] << 8 | data[offset + 3]) * 4 : -1;
								if (extensionSize < 0 || extensionSize + 4 > packetBodyLength)
								{
									string message = string.Format("Invalid extended header size in RTP {0}", extensionSize);
									if (extensionErrorsLogged < 1)
									{
										LogHelper.LogDebug(message);
										extensionErrorsLogged++;
									}
									errorReporter.Report("BadExtenstionSize", message, false);
									continue;
								}
								extensionLength = extensionSize + 4;
								extension.SetOffset(offset);
								extension.SetLength(extensionSize);
							}

							int payloadLength = packetSize - packet.HeaderLength - extensionLength;
							if (packet.HasPadding)
							{
								payloadLength -= data[offset + extensionLength + payloadLength - 1];
							}

							if (payloadLength <= 0)
							{
								LogHelper.LogDebug("Incorrect amount of payload in RTP, camera ship incorrect data");
								continue;
							}

							if (channel.ConfigBytes != null && ((channel.IsEnabled && firstPacket) || !channel.IsEnabled))
							{
								int prefixOffset = offset + extensionLength - channel.ConfigBytes.Length;
								Buffer.BlockCopy(channel.ConfigBytes, 0, data, prefixOffset, channel.ConfigBytes.Length);
								payload.SetOffset(prefixOffset);
								payload.SetLength(payloadLength + channel.ConfigBytes.Length);
							}
							else
							{
								payload.SetOffset(offset + extensionLength);
								payload.SetLength(payloadLength);
							}

							if (extensionSize != 0 && channel.OnPacketReceived != null)
							{
								channel.OnPacketReceived(extension);
							}

							if (channel.Profile == null)
							{
								break;
							}

							if (packet.Marker && clockRate != 0)
							{
								if (channel.LastTimestamp.HasValue)
								{
									channel.Timestamp += (long)packet.Timestamp - (long)channel.LastTimestamp.Value;
								}
								channel.LastTimestamp = packet.Timestamp;
							}

							channel.Profile(payload, packet.Marker, clockRate != 0 ? (double)(channel.Timestamp * 1000L) / clockRate : 0d);
							if (logTimestamps)
							{
								rtpLogger.RegisterEventNow(DateTime.UtcNow);
							}
							if (_provideParameters)
							{
								channel.Timestamp = 0L;
							}
							break;
						}

						_provideParameters = false;
						offset += packetSize - packet.HeaderLength;
					}
					else if (data[offset] == 82 && data[offset + 1] == 84 && data[offset + 2] == 83 && data[offset + 3] == 80)
					{
						int end = ByteSearch.IndexOfPattern(data, _packageEnd, offset, length - offset);
						int size = end != -1 ? end + 1 - offset : length - offset;
						OnRtcpData(data, offset, size);
						offset = end != -1 ? end + 1 : length;
					}
					else
					{
						int next = ByteSearch.IndexOfPattern(data, NextPayloadStart, offset, length - offset);
						offset = next != -1 ? next : length;
					}
				}
			}

			if (length <= 0)
			{
				throw new EndOfStreamException("The end of the flow will reach при получении данных по RTP");
			}
		}

		protected override byte[] BuildKeepAlivePacket(RtpChannel channel)
		{
			return new byte[] { 36, (byte)channel.ClockRate, 0, 0};
		}

		protected virtual void OnPacketHeaderMatched()
		{
		}

		protected virtual void OnUnknownChannel(byte tryToUpdateChannel)
		{
		}

		#endregion
	}

	[XmlRoot("RtpXmlSerializableChannel")]
	public class RtpXmlChannel
	{
		#region Public data

		[XmlElement("RtpInterleavedPort")]
		public int RtpInterleavedPort;

		[XmlElement("RtcpInterleavedPort")]
		public int RtcpInterleavedPort;

		[XmlElement("PayloadType")]
		public int PayloadType;

		[XmlElement("Prefix")]
		public byte[] Prefix;

		[XmlElement("PrefixOnlyAfterMarker")]
		public bool PrefixOnlyAfterMarker;
		#endregion

		#region Construction

		public RtpXmlChannel()
		{
		}

		public RtpXmlChannel(RtpChannel mRtpChannel)
		{
			RtpInterleavedPort = mRtpChannel.ChannelId;
			RtcpInterleavedPort = mRtpChannel.ClockRate;
			PayloadType = mRtpChannel.PayloadType;
			Prefix = mRtpChannel.ConfigBytes;
			PrefixOnlyAfterMarker = mRtpChannel.IsEnabled;
		}
		#endregion
	}
}
