using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Gardalor.Config;
using Gardalor.IpDevices.PTZ;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Tests.CameraKit
{
    /// <summary>The server's side of the driver plug-in as the tests play it: settings, factories, texts, log.</summary>
    internal sealed class CameraKitHost : IPluginHost, ILogger, ISettings, IStringTransformer
    {
        private static readonly object Gate = new object();
        private static bool initialized;

        public readonly List<Type> EventTypes = new List<Type>();

        public static void EnsurePlugin()
        {
            lock (Gate)
            {
                if (!initialized)
                {
                    new BasicPlugin().Initialize(new CameraKitHost());
                    initialized = true;
                }
            }
        }

        public string Name => "CameraKit";

        public ILogger GetLogger() => this;

        public void RegisterEventType(Type eventType) => EventTypes.Add(eventType);

        public ISettings GetSettings() => this;

        public IStringTransformer GetStringTransformer() => this;

        public void AddFormat(FormatRequest request)
        {
        }

        public string Transform(string key) => key;

        public BufferPool CreateBufferPool(long totalSize, int blockSize) => new BufferPool(totalSize, blockSize);

        public RtspTcpClientFactory CreateTcpClientFactory(ConnectionParameters connection) => new RtspTcpClientFactory();

        public void Trace(string message) => System.Diagnostics.Debug.WriteLine(message);

        public void Debug(string message) => System.Diagnostics.Debug.WriteLine(message);

        public void Info(string message) => Debug(message);

        public void Info(string message, string context) => Debug(message + " " + context);

        public void Warn(string message) => Debug(message);

        public void Error(Exception exception, string message) => Debug(message + " " + exception);

        public void Exception(Exception exception, string message) => Error(exception, message);

        public ILog GetLogger(string name) => this;

        /// <summary>A camera channel's connection settings for an address.</summary>
        public static ConnectionParameters Camera(string address, string login = "", string password = "", bool ptz = false, bool io = false, Dictionary<int, ExternalNetworkPortInfo> ports = null)
        {
            return new ConnectionParameters(Guid.NewGuid(), address, 0, Guid.Empty, false, false, false, false, login, password, false, ptz, io, false,
                ports ?? new Dictionary<int, ExternalNetworkPortInfo>(), null, null, new Dictionary<string, string>(), false, false, false);
        }

        /// <summary>A camera channel of the kit's generic RTSP device type pointing at the stand-in camera's H.264 stream.</summary>
        public static SecChannel RtspChannel(IpCamera.StandInCamera camera, string name = "Stand-in camera")
        {
            return new SecChannel { Id = Guid.NewGuid(), Name = name, DevTypeId = GenericDeviceTypes.RtspCamera, Ip = "127.0.0.1:" + camera.RtspPort + "/live",
                Login = camera.Login, Password = camera.Password, ArchiveEnabled = true };
        }

        /// <summary>A camera channel of the kit's generic HTTP MJPEG device type pointing at the stand-in camera's multipart stream.</summary>
        public static SecChannel MjpegChannel(IpCamera.StandInCamera camera, string name = "Stand-in MJPEG camera")
        {
            return new SecChannel { Id = Guid.NewGuid(), Name = name, DevTypeId = GenericDeviceTypes.MjpegCamera, Ip = "127.0.0.1:" + camera.HttpPort,
                Login = camera.Login, Password = camera.Password, ArchiveEnabled = true };
        }

        /// <summary>Pictures made by ffmpeg from its test pattern (or the lavfi source given): H.264 (Annex-B or MP4) or MJPEG.</summary>
        public static byte[] MakeVideo(string codecArguments, string format, int frames, string size = "160x120", string source = null)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + format);
            ProcessStartInfo start = new ProcessStartInfo("ffmpeg",
                "-hide_banner -loglevel error -y -f lavfi -i " + (source ?? "testsrc=size=" + size + ":rate=10") + " -frames:v " + frames + " " + codecArguments + " -f " + format + " " + file)
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("ffmpeg failed: " + errors);
                }
            }

            byte[] data = File.ReadAllBytes(file);
            File.Delete(file);
            return data;
        }

        public static byte[] H264(string size = "160x120") => MakeVideo("-c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p", "h264", 10, size);

        public static byte[] Mjpeg() => MakeVideo("-c:v mjpeg", "mjpeg", 5);

        public static byte[] Mp4() => MakeVideo("-c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p -movflags +faststart", "mp4", 10);
    }
}
