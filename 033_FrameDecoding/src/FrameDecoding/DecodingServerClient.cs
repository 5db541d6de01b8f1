using System;
using System.Diagnostics;
using System.IO;
using Contracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Config;
using Gardalor.Decoders;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;

namespace Contracts
{
    /// <summary>The decoding services a client program gets from the decoding server host.</summary>
    public interface IStreamsService
    {
    }

    /// <summary>Decoding through the separate decoding-server process: raw frames in, decoded frames back.</summary>
    public interface IDecodingServer : FrameDecodingService, IDisposable
    {
        FrameChannel OpenRotatedStreamAsync(IRawFramesProvider provider, ChannelStreamTypes streamType, DecoderSubscriber subscriber);
    }

    /// <summary>Starts processes for the program.</summary>
    public interface IProcessLauncher
    {
        Process Start(ProcessStartInfo startInfo);
    }

    /// <summary>The services of the platform the program runs on.</summary>
    public interface IPlatformServicesProvider
    {
        IProcessLauncher GetProcessLauncher();
    }

    /// <summary>
    /// The platform services of this computer. Under Mono a .NET program (.exe) is started through
    /// the mono runtime, as the system cannot run it itself; one started without a window (a
    /// background program) gets no console there either: its input and output are /dev/null.
    /// </summary>
    public class PlatformServicesProvider : IPlatformServicesProvider, IProcessLauncher
    {
        public IProcessLauncher GetProcessLauncher()
        {
            return this;
        }

        public Process Start(ProcessStartInfo startInfo)
        {
            if (Type.GetType("Mono.Runtime") != null && startInfo.FileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                string program = startInfo.FileName;
                string arguments = "\"" + program + "\" " + startInfo.Arguments.Trim();
                var mono = startInfo.CreateNoWindow
                    ? new ProcessStartInfo("/bin/sh", "-c 'exec mono " + arguments.Replace("'", "'\\''") + " </dev/null >/dev/null 2>&1'")
                    : new ProcessStartInfo("mono", arguments);
                mono.WorkingDirectory = Path.GetDirectoryName(program);
                mono.UseShellExecute = false;
                startInfo = mono;
            }
            return Process.Start(startInfo);
        }
    }
}

namespace Gardalor.Decoders
{
    /// <summary>The decoding-server program's files.</summary>
    public static class DecodingServerFiles
    {
        /// <summary>The decoding-server program (041), beside the client program.</summary>
        public const string ExecutableName = "041_DecodingServerHost.exe";
    }

    static class AppPaths
    {
        /// <summary>The folder of the running program.</summary>
        public static string GetBaseDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}

namespace FrameDecoding
{
    /// <summary>
    /// The client side of the decoding server: each channel's raw frames go to the decoding-server
    /// process over shared memory (FrameDecodingChannel) and its decoded frames come back to the
    /// subscribers. Where the decoding-server program is not installed beside this program, the
    /// channels decode in this process.
    /// </summary>
    internal sealed class DecodingServer2 : IDecodingServer, ISubscriberFactory
    {
        private readonly FrameQueueManager frameQueueManager;
        private readonly DecoderStreamFactory localStreams;
        private readonly System.Collections.Generic.List<IDisposable> channels = new System.Collections.Generic.List<IDisposable>();
        private bool disposed;

        public DecodingServer2(ChannelDescriptor videoRenderParams, IDecoderFactory decodersFactory, IChannelsConfigReader channelsConfigReader)
        {
            localStreams = new DecoderStreamFactory(decodersFactory, channelsConfigReader);
            frameQueueManager = new FrameQueueManager(this);
        }

        public Contracts.DecodedAsyncDistributor OpenRotatedStream(IRawFramesProvider provider, ChannelStreamTypes streamType, DecoderSubscriber subscriber)
        {
            return frameQueueManager.SubscribeAsync(provider, streamType, RotationModes.None, subscriber);
        }

        public FrameChannel OpenRotatedStreamAsync(IRawFramesProvider provider, ChannelStreamTypes streamType, DecoderSubscriber subscriber)
        {
            return frameQueueManager.SubscribeSync(provider, streamType, RotationModes.None, subscriber);
        }

        public IFrameQueueWriter CreateSubscriber(ChannelStreamTypes streamType, Guid channelId, int capacity, RotationModes rotation, DecoderSubscriber subscriber)
        {
            if (!File.Exists(Path.Combine(AppPaths.GetBaseDirectory(), DecodingServerFiles.ExecutableName)))
                return localStreams.CreateSubscriber(streamType, channelId, capacity, rotation, subscriber);
            var channel = new FrameDecodingChannel(streamType, channelId, capacity, rotation);
            lock (channels)
            {
                if (disposed)
                {
                    channel.Dispose();
                    throw new ObjectDisposedException(nameof(DecodingServer2));
                }
                channels.Add(channel);
            }
            channel.Stopped += (sender, e) => { lock (channels) channels.Remove(channel); };
            return channel;
        }

        public void Dispose()
        {
            IDisposable[] open;
            lock (channels)
            {
                disposed = true;
                open = channels.ToArray();
                channels.Clear();
            }
            foreach (var channel in open)
                channel.Dispose();
        }
    }
}

namespace FrameDecoding
{
    /// <summary>Exception checks of the decoding channels.</summary>
    static class ExceptionChecks
    {
        /// <summary>True when the exception or one of its inner exceptions is of the type.</summary>
        public static bool ContainsExceptionOfType(Exception exception, Type type)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (type.IsInstanceOfType(e))
                    return true;
            }
            return false;
        }
    }
}
