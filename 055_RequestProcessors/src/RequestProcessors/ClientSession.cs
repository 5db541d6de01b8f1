/*
 * Pushes client-supplied sound to one camera. SendFrame decodes the incoming data into an 8000 Hz,
 * 16-bit, mono, little-endian PCM frame and encodes it into packets with the session's encoder. It
 * then sends each packet to the camera's real-time channel and records when it finished. When the
 * encoder yields several packets, a DelayMaker paces them by the encoder's portion length. Release
 * disposes the encoder, after which SendFrame cannot encode.
 */
using Gardalor.Sound;
using Gardalor.Frames.Sound;
using System;
using Gardalor.Util;
using ServerCore;

namespace RequestProcessors
{
    internal class ClientSession
    {
        private readonly Guid cameraId;
        private readonly SoundEncoder encoder;

        private DateTime lastPacketSendTime = DateTime.UtcNow;

        public DateTime LastPacketSendTime { get => lastPacketSendTime; private set => lastPacketSendTime = value; }

        public ClientSession(SoundEncoder encoder, Guid cameraId)
        {
            this.cameraId = cameraId;
            this.encoder = encoder;
        }
        public void SendFrame(byte[] data)
        {
            DelayMaker delay = null;
            var soundFrame = new RawPCMFrame(NalUnitComparer.DecodeBase64(data), 8000, 16, 1, GBitOrder.LittleEndian)
            {
                TimeStamp = DateTime.UtcNow
            };
            //адаптируем длину пакета под размер данных
            RawSoundFrame[] packets = encoder.Encode(soundFrame);
            // When the encoder returns null, nothing is sent and LastPacketSendTime keeps its old
            // value.
            if (packets == null) return;

            if (packets.Length > 1)
            {
                delay = new DelayMaker(encoder.GetPortionLengthMs());
            }
            if (delay != null)
            {
                // The time spent since stamping the frame, which is mostly encoding, is handed to
                // the delay maker.
                var msReceived = (int)(DateTime.UtcNow - soundFrame.TimeStamp).TotalMilliseconds;
                delay.SetIdleIntervalMs(msReceived);
            }
            var sender = ServerCoreAccessor.GetRealTimeCamera(cameraId);
            foreach (var packet in packets)
            {
                // Each packet is restamped at the moment it is sent, not at the time the frame was
                // received.
                packet.TimeStamp = DateTime.UtcNow;
                sender.SendSound(packet);
                if (delay != null)
                {
                    delay.InsertDelay();
                }
            }
            LastPacketSendTime = DateTime.UtcNow;
        }

        public void Release()
        {
            encoder.Dispose();
        }
    }
}
