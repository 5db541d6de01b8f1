/*
 * Receives RTP media over UDP for a main stream and optional audio and metadata streams, and hands
 * each packet's payload to the matching channel's profile callback with a time in milliseconds.
 * Parse must run first: it fills the settings, channel list and stream fields that RunAsync reads.
 * Each pass of RunAsync picks one data stream and its report stream, sends reports if enabled,
 * drains incoming RTCP and interleaved data, then reads one RTP datagram. Per-port statistics and
 * per-channel sequence and timestamp state persist across passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    /// Leaves every field unset when the parameters are not RtpParserParameters, in which case
    /// RunAsync has no settings or streams to work with.
    /// </summary>
    public class RtpStreamReceiver : RtpStreamParserBase
    {
        private UdpClientStream audioRtpStream;

        private UdpClientStream audioRtcpStream;

        private UdpClientStream metadataRtpStream;

        private UdpClientStream metadataRtcpStream;

        private NetworkStream interleavedStream;

        public override void Parse(ParserParametersBase parameters)
        {
            if (parameters is RtpParserParameters rtpParameters)
            {
                // Each parameter property is cast to the concrete stream type expected here, so a
                // different stream type throws InvalidCastException at this point rather than
                // later in the receive loop.
                Settings = rtpParameters.VideoCodec;
                useSecureTransport = Settings.UseSecureTransport;
                InputStream = (UdpClientStream)parameters.InputStream;
                RtcpStream = (UdpClientStream)rtpParameters.RtpStream;
                Channels = rtpParameters.Channels;
                AuthType = rtpParameters.Authentication;
                interleavedStream = (NetworkStream)rtpParameters.RtcpStream;
                ControlStream = interleavedStream;
                audioRtpStream = (UdpClientStream)rtpParameters.ResponseStream;
                audioRtcpStream = (UdpClientStream)rtpParameters.RequestStream;
                metadataRtpStream = (UdpClientStream)rtpParameters.OutputStream;
                metadataRtcpStream = (UdpClientStream)rtpParameters.InputStream;
                logTimestamps = rtpParameters.IsEnabled;
            }
        }

        public override void RunAsync(CancellationToken token)
        {
            int sequenceErrorCount = 0;

            int extensionErrorCount = 0;

            // A zero bitrate falls back to 500. With 500 the byte budget becomes 0.05 * 500 * 1024
            // / 8 = 3200.
            int bitrate = ((Settings.Bitrate == 0) ? 500 : Settings.Bitrate);

            _standardBytes = 0.05 * (double)bitrate * 1024.0 / 8.0;

            rtcpIntervalMs = 2500;

            // Integer division happens before scaling. A timeout of 61 gives 61 / 2 = 30, so 30000
            // ms, and a timeout of 1 gives 0.
            keepAliveIntervalMs = Settings.SessionTimeout / 2 * 1000;

            rtcpEnabled = !Settings.DisableRtcp;

            // These stay in place between passes, so when no branch below picks a stream, the
            // previous pass's pair is reused.
            Stream reportStream = RtcpStream;

            Stream dataStream = InputStream;

            byte[] buffer = new byte[102400];

            RtpPacket packet = new RtpPacket();

            ByteBuffer payload = new ByteBuffer(buffer, 0, 0);

            ByteBuffer extension = new ByteBuffer(buffer, 0, 0);

            while (!token.IsCancellationRequested && !StopRequested)
            {
                bool audioAvailable = audioRtpStream?.HasDataAvailable() ?? false;

                bool metadataAvailable = metadataRtpStream?.HasDataAvailable() ?? false;

                bool otherAvailable = audioAvailable || metadataAvailable;

                // The main input wins whenever it has data or neither secondary stream does.
                // Metadata is checked before audio, and each is taken only if a channel of that
                // type is configured.
                if (((UdpClientStream)InputStream).HasDataAvailable() || !otherAvailable)
                {
                    reportStream = RtcpStream;

                    dataStream = InputStream;
                }
                else
                {
                    if (metadataAvailable && Channels.Any((RtpChannel ch) => ch.ChannelType == Basic.Protocols.RtspRtp.Rtp.RtpChannelType.Metadata))
                    {
                        reportStream = metadataRtcpStream;

                        dataStream = metadataRtpStream;
                    }
                    else if (audioAvailable && Channels.Any((RtpChannel ch) => ch.ChannelType == Basic.Protocols.RtspRtp.Rtp.RtpChannelType.Audio))
                    {
                        reportStream = audioRtcpStream;

                        dataStream = audioRtpStream;
                    }
                }

                if (Settings.SendReports)
                {
                    SendRtcpReports(reportStream);

                    SendKeepAlive();
                }

                // Each read is one datagram that may hold several RTCP packets back to back, so
                // the inner loop parses until the memory stream is used up.
                while (((UdpClientStream)reportStream).HasDataAvailable())
                {
                    int bytesRead = reportStream.Read(buffer, 0, buffer.Length);
                    try
                    {
                        MemoryStream memoryStream = new MemoryStream(buffer, 0, bytesRead);

                        while (memoryStream.Position < memoryStream.Length)
                        {
                            RtcpPacket rtcpPacket = RtcpPacket.Parse(memoryStream);

                            if (rtcpPacket is SenderReportPacket senderReport)
                            {
                                // Sender reports are matched to statistics by SSRC, not by port. A
                                // report whose SSRC has no entry is ignored.
                                RtpStatistics statistics = channelStats.Values.FirstOrDefault((RtpStatistics x) =>
                                    {
                                        return x.GetSsrc() == senderReport.Ssrc;
                                    });

                                if (statistics != null)
                                {
                                    statistics.UpdateSenderReport(senderReport.NtpSeconds, senderReport.NtpFraction, senderReport.RtpTimestamp);
                                }
                            }
                            else if (rtcpPacket is RtcpByePacket byePacket)
                            {
                                // A BYE ends RunAsync by returning, with no exception, and the
                                // rest of that datagram is not parsed.
                                LogHelper.LogDebug("The camera completes the connection according to RTCP.Cause: \n" + byePacket.GetReason());

                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure drops only the rest of the current datagram. The loop
                        // carries on with the next datagram while data remains.
                        LogHelper.LogException(ex, "RTCP Parsing Error");
                    }
                }

                while (interleavedStream.DataAvailable)
                {
                    // The hook receives the whole buffer without the byte count, so it cannot tell
                    // how many bytes this read filled.
                    interleavedStream.Read(buffer, 0, buffer.Length);
                    OnInterleavedData(buffer);
                }

                int received = dataStream.Read(buffer, 0, buffer.Length);

                if (received <= 0)
                {
                    // A zero or negative read ends the receive loop by throwing, not by returning.
                    throw new EndOfStreamException("The end of the stream is achieved upon receipt of data on RTP");
                }

                int offset = 0;

                packet.Parse(buffer, offset, RtpPacket.DefaultBufferSize);

                // Datagrams that are not RTP version 2, or are shorter than the parsed header, are
                // dropped silently before any statistics or channel state change.
                if (packet.Version != 2 || received < packet.HeaderLength)
                {
                    continue;
                }

                offset += packet.HeaderLength;

                // The local port of the chosen data stream is the key that ties statistics and
                // channels to the datagram. Channel.ChannelId must equal that port for the packet
                // to be delivered.
                int channelId = ((UdpClientStream)dataStream).GetLocalPort();

                RtpStatistics channelStatistics = null;

                if (!channelStats.ContainsKey(channelId))
                {
                    channelStatistics = new RtpStatistics(packet.Ssrc);

                    channelStats.Add(channelId, channelStatistics);
                }
                else
                {
                    channelStatistics = channelStats[channelId];
                }

                // Statistics are updated only for payload types that have a configured clock rate.
                // Otherwise clockRate stays 0, which later disables timestamp conversion.
                if (Settings.ClockRates.TryGetValue((int)packet.PayloadType, out var clockRate))
                {
                    channelStatistics.ProcessPacket(packet.SequenceNumber, packet.Timestamp, clockRate, true);
                }
                using IEnumerator<RtpChannel> enumerator = Channels.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    RtpChannel channel = enumerator.Current;

                    if (channel.ChannelId != channelId)
                    {
                        continue;
                    }

                    bool isFirstPacket = false;

                    // ExtraParameters keeps the last sequence number seen per payload type on this
                    // channel. The first packet of a type only records it and sets isFirstPacket.
                    if (channel.ExtraParameters.ContainsKey((int)packet.PayloadType))
                    {
                        if (IsSequenceValid(packet, channel))
                        {
                            if (channel.PayloadType == packet.PayloadType)
                            {
                                channel.Profile(null, false, 0.0);
                            }

                            // Debug logging and the OnClosed call are capped at ten occurrences
                            // over the life of RunAsync.
                            if (sequenceErrorCount < 10)
                            {
                                LogHelper.LogDebug($"Violation of the sequence in the RTP, the type of load {packet.PayloadType}, Previous value {channel.ExtraParameters[(int)packet.PayloadType]}, present value {packet.SequenceNumber}");

                                OnClosed();

                                sequenceErrorCount++;
                            }
                        }

                        channel.ExtraParameters[(int)packet.PayloadType] = (int)packet.SequenceNumber;
                    }
                    else
                    {
                        isFirstPacket = true;

                        channel.ExtraParameters.Add((int)packet.PayloadType, (int)packet.SequenceNumber);
                    }

                    // Sequence tracking above runs for every payload type on the channel, but only
                    // the channel's own payload type goes on to delivery.
                    if (channel.PayloadType != packet.PayloadType)
                    {
                        continue;
                    }

                    int extensionLength = 0;

                    int extensionSize = 0;

                    if (packet.HasExtension)
                    {
                        if (received - offset < 4)
                        {
                            LogHelper.LogDebug("Incorrect amount of payload in RTP, camera ship incorrect data");

                            continue;
                        }

                        // Bytes 2 and 3 of the extension header hold its length in 32-bit words.
                        // For example, 0x00 0x03 gives 12 bytes, and with the 4-byte header,
                        // extensionLength becomes 16.
                        extensionSize = (buffer[offset + 2] << 8 | buffer[offset + 3]) * 4;

                        if (extensionSize < 0)
                        {
                            if (extensionErrorCount >= 10)
                            {
                                continue;
                            }

                            LogHelper.LogDebug($"Negative extended header size in RTP {extensionSize}");

                            extensionErrorCount++;

                            continue;
                        }

                        extensionLength = extensionSize + 4;

                        if (extensionLength > received - offset)
                        {
                            LogHelper.LogDebug($"Extended header size in RTP {extensionSize} exceeds the received data");

                            continue;
                        }

                        // The extension view starts at the extension header itself and spans
                        // extensionSize bytes.
                        extension.SetOffset(offset);

                        extension.SetLength(extensionSize);
                    }

                    // Example: with 1200 bytes received, a 12-byte header and a 16-byte extension,
                    // this gives 1172. If padding is set and the last byte is 4, the result is
                    // 1168.
                    int payloadLength = received - packet.HeaderLength - extensionLength;

                    if (packet.HasPadding && payloadLength > 0)
                    {
                        payloadLength -= buffer[offset + extensionLength + payloadLength - 1];
                    }

                    if (payloadLength <= 0)
                    {
                        LogHelper.LogDebug("Incorrect amount of payload in RTP, camera ship incorrect data");

                        continue;
                    }

                    // Config bytes are prepended on every packet of a disabled channel, but only
                    // on the first packet of an enabled one. They are copied into the buffer
                    // directly before the payload, overwriting the tail of the header or extension
                    // bytes that were already parsed.
                    if (channel.ConfigBytes != null && ((channel.IsEnabled && isFirstPacket) || !channel.IsEnabled))
                    {
                        int configStart = offset + extensionLength - channel.ConfigBytes.Length;

                        Buffer.BlockCopy(channel.ConfigBytes, 0, buffer, configStart, channel.ConfigBytes.Length);

                        payload.SetOffset(configStart);

                        payload.SetLength(payloadLength + channel.ConfigBytes.Length);
                    }
                    else
                    {
                        payload.SetOffset(offset + extensionLength);

                        payload.SetLength(payloadLength);
                    }

                    // The extension callback runs only when the extension length field was
                    // non-zero.
                    if (extensionSize != 0 && channel.OnPacketReceived != null)
                    {
                        channel.OnPacketReceived(extension);
                    }

                    // Without a profile, the payload that was prepared is never delivered, and the
                    // channel scan stops here.
                    if (channel.Profile == null)
                    {
                        break;
                    }

                    // Channel time advances only on marker packets, by the RTP timestamp
                    // difference from the previous marker packet. The first marker packet just
                    // records its timestamp.
                    if (packet.Marker && clockRate != 0)
                    {
                        if (channel.LastTimestamp.HasValue)
                        {
                            channel.Timestamp += packet.Timestamp - channel.LastTimestamp.Value;
                        }

                        channel.LastTimestamp = packet.Timestamp;
                    }

                    // The channel time in clock ticks becomes milliseconds. For example, 180000
                    // ticks at 90000 Hz gives 2000.0, and 0.0 is passed when no clock rate is
                    // known.
                    channel.Profile(payload, packet.Marker, (clockRate != 0) ? (double)(channel.Timestamp * 1000L) / (double)clockRate : 0.0);

                    if (logTimestamps)
                    {
                        rtpLogger.RegisterEventNow(DateTime.UtcNow);
                    }

                    // Delivery to one channel ends the scan, so a later channel with the same port
                    // and payload type never sees this packet.
                    break;
                }
            }
        }

        /// <summary>
        /// Hook for data read from the interleaved stream. Here it does nothing.
        /// </summary>
        protected virtual void OnInterleavedData(byte[] data)
        {
        }

        /// <summary>
        /// Returns null for every channel, so this receiver supplies no keep-alive packet content
        /// of its own.
        /// </summary>
        protected override byte[] BuildKeepAlivePacket(RtpChannel channel)
        {
            return null;
        }
    }
}
