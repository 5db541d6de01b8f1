// The search-flow types 004 uses, with the members it calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ColorTools;
using CommonTools.DataQueue;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using AppEnvironment;
using Gardalor.ClientServer;
using Gardalor.NewArchive;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>A client's interactive search over the object database of the server's channels.</summary>
    [Serializable]
    public class InteractiveSearchRequest : ServerRequest
    {
        public InteractiveSearchParams SearchParams { get; set; } = new InteractiveSearchParams();

        public ArchiveTypes ArchiveType { get; set; }
    }

    /// <summary>Progress of a streamed search: how far it got, whether it ended, whether there was no archive.</summary>
    [Serializable]
    public class ArchiveFramePartResultStatus
    {
        public DateTime CurrentTime;

        /// <summary>The channel the status (or the part it goes with) is of.</summary>
        public Guid Channel;

        public bool SearchFinished;

        public bool NoArchive;

        public static ArchiveFramePartResultStatus Empty => new ArchiveFramePartResultStatus();
    }

}

namespace Gardalor.Archiving
{
    /// <summary>
    /// One item of a search stream: a found part (or null for a progress marker) with the search status;
    /// the status goes to the client as searchResults, the part as events.
    /// </summary>
    public class FrameQueueItem
    {
        public readonly FramePartLink Link;

        public readonly ArchiveFramePartResultStatus SearchStatus;

        public FrameQueueItem(FramePartLink link, DateTime currentTime, bool searchFinished)
        {
            Link = link;
            SearchStatus = new ArchiveFramePartResultStatus { CurrentTime = currentTime, SearchFinished = searchFinished };
        }

        public ArchiveFramePartResultStatus searchResults => SearchStatus;

        public FramePartLink events => Link;
    }

    /// <summary>An answer of one search request of a multi-server search (reqId: the request it answers).</summary>
    public class DataWithReqId
    {
        public Guid reqId;
    }

    /// <summary>
    /// A found part (or, with no part, the search's status) of one request of a multi-channel search;
    /// the status names the channel of the part.
    /// </summary>
    public class FramePartWithReqId : DataWithReqId
    {
        public FramePartLink Link;

        public ArchiveFramePartResultStatus SearchStatus = new ArchiveFramePartResultStatus();

        public Timing.MotionObjectFrame MotionObjectFrame;
    }
}

namespace Gardalor.Analysis.CrossCameraTracking
{
    /// <summary>One step of a cross-camera tracking search over the archive of several channels.</summary>
    [Serializable]
    public class CrossCameraTrackingProcessStepRequest : Gardalor.ClientServer.ServerRequest
    {
        public CrossCameraTrackingProcessStepRequest()
        {
        }

        /// <summary>A step sent to the server of the searched channels.</summary>
        public CrossCameraTrackingProcessStepRequest(Gardalor.ClientServer.ServerUrls urls, Gardalor.AuthInfo authInfo, InteractiveSearchParams searchParams, ArchiveTypes archiveType) : base(urls, authInfo)
        {
            SearchParams = searchParams;
            ArchiveType = archiveType;
        }

        public InteractiveSearchParams SearchParams { get; set; } = new InteractiveSearchParams();

        public ArchiveTypes ArchiveType { get; set; }
    }
}

namespace ArchiveAccess
{
    /// <summary>Marks a type whose settings the configurator edits.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurableAttribute : Attribute
    {
    }

    /// <summary>Marks a module's service object.</summary>
    public interface IModuleDescriptor
    {
    }

    /// <summary>Base of serializable analytics settings.</summary>
    [Serializable]
    public abstract class SettingsBase
    {
    }
}

namespace CrossCameraGrouping
{
    /// <summary>Sent in a stream while the search works, so the client does not time out.</summary>
    [Serializable]
    public class KeepAliveEvent
    {
    }

    /// <summary>The server's archive the search requests read (set by the server when its archive starts).</summary>
    public static class ArchiveHelper
    {
        public static Timing.IArchive CurrentArchiveHelper { get; set; }
    }

    /// <summary>The server's checks of a search request before it runs.</summary>
    public interface ISystemFabric
    {
        Exception ValidateRequest(InteractiveSearchRequest request, ClientData clientData);

        Exception ValidateMotionRequest(Gardalor.Analysis.CrossCameraTracking.CrossCameraTrackingProcessStepRequest request, ClientData clientData);
    }

    /// <summary>
    /// A search needs its parameters, at least one channel and a time range that does not run backwards;
    /// an appearance search needs its pattern list.
    /// </summary>
    public class SearchRequestValidation : ISystemFabric
    {
        public Exception ValidateRequest(InteractiveSearchRequest request, ClientData clientData) => Validate(request?.SearchParams);

        public Exception ValidateMotionRequest(Gardalor.Analysis.CrossCameraTracking.CrossCameraTrackingProcessStepRequest request, ClientData clientData)
        {
            var error = Validate(request?.SearchParams);
            if (error == null && request.SearchParams.IndexatorParams == null)
                error = new ArgumentException("A cross-camera step needs appearance patterns");
            return error;
        }

        private static Exception Validate(InteractiveSearchParams searchParams)
        {
            if (searchParams == null || searchParams.ChannelParams == null || searchParams.ChannelParams.Count == 0)
                return new ArgumentException("The search names no channel");
            if (searchParams.ChannelParams.Any(c => c.ToTime < c.FromTime))
                return new ArgumentException("A channel's search range ends before it starts");
            return null;
        }
    }

    /// <summary>
    /// A buffer filled by EnqueueNext on a worker started by the first GetNext; EnqueueNext runs again
    /// until it returns -1 or Terminated is set.
    /// </summary>
    public abstract class BufferHelper<T> where T : class
    {
        protected readonly DataQueue<T> dataQueue;

        protected readonly Guid requestId;

        protected readonly int minItemsCount;

        private int _started;

        public volatile bool Terminated;

        protected BufferHelper(Guid requestId, int minItemsCount, int capacity)
        {
            this.requestId = requestId;
            this.minItemsCount = minItemsCount;
            dataQueue = new DataQueue<T>(capacity);
        }

        protected abstract int EnqueueNext();

        /// <summary>The next item, or null when none came within timeout milliseconds.</summary>
        public T GetNext(int timeout)
        {
            if (Interlocked.Exchange(ref _started, 1) == 0)
            {
                Task.Factory.StartNew(() =>
                {
                    while (!Terminated && EnqueueNext() >= 0)
                    {
                    }
                }, TaskCreationOptions.LongRunning);
            }
            return dataQueue.Dequeue(timeout);
        }
    }
}

namespace GroupingUtilities
{
    public static class GroupingExtensions
    {
        /// <summary>Splits time-ordered items wherever two neighbours lie more than tolerance apart.</summary>
        public static List<List<T>> SplitByTime<T>(List<T> items, List<DateTime> times, TimeSpan tolerance)
        {
            var groups = new List<List<T>>();
            for (int i = 0; i < items.Count; i++)
            {
                if (i == 0 || times[i] - times[i - 1] > tolerance)
                    groups.Add(new List<T>());
                groups[groups.Count - 1].Add(items[i]);
            }
            return groups;
        }

        /// <summary>
        /// Chains the objects of successive frames into tracks: each object joins the track whose last
        /// object is nearest (box centres, at most 0.25 of the frame apart) and not older than tolerance;
        /// otherwise it starts a track.
        /// </summary>
        public static List<List<T>> ChainIntoTracks<T>(List<List<T>> frames, List<List<Point>> points, List<DateTime> frameTimes, TimeSpan tolerance)
        {
            const double maxStep = 0.25;
            var tracks = new List<List<T>>();
            var lastPoint = new List<Point>();
            var lastTime = new List<DateTime>();
            for (int f = 0; f < frames.Count; f++)
            {
                var taken = new HashSet<int>();
                for (int o = 0; o < frames[f].Count; o++)
                {
                    int best = -1;
                    double bestDistance = maxStep;
                    for (int t = 0; t < tracks.Count; t++)
                    {
                        if (taken.Contains(t) || frameTimes[f] - lastTime[t] > tolerance)
                            continue;
                        double distance = (points[f][o] - lastPoint[t]).Length;
                        if (distance <= bestDistance)
                        {
                            best = t;
                            bestDistance = distance;
                        }
                    }
                    if (best < 0)
                    {
                        tracks.Add(new List<T>());
                        lastPoint.Add(points[f][o]);
                        lastTime.Add(frameTimes[f]);
                        best = tracks.Count - 1;
                    }
                    tracks[best].Add(frames[f][o]);
                    lastPoint[best] = points[f][o];
                    lastTime[best] = frameTimes[f];
                    taken.Add(best);
                }
            }
            return tracks;
        }
    }

    public static class ColorConversion
    {
        public static void RgbToHsv(float red, float green, float blue, out double hue, out double saturation, out double value)
        {
            ColorMath.RgbToHsv(red, green, blue, out hue, out saturation, out value);
        }

        /// <summary>Hue in degrees 0..360, saturation and lightness 0..1.</summary>
        public static void RgbToHsl(byte red, byte green, byte blue, out double hue, out double saturation, out double lightness)
        {
            double r = red / 255.0, g = green / 255.0, b = blue / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), delta = max - min;
            lightness = (max + min) / 2;
            saturation = delta == 0 ? 0 : delta / (1 - Math.Abs(2 * lightness - 1));
            if (delta == 0)
                hue = 0;
            else if (max == r)
                hue = 60 * (((g - b) / delta + 6) % 6);
            else if (max == g)
                hue = 60 * ((b - r) / delta + 2);
            else
                hue = 60 * ((r - g) / delta + 4);
        }

        /// <summary>Distance of two colours in the HSL cylinder (hue as angle, saturation as radius, lightness as height).</summary>
        public static double HslDistance(double h1, double s1, double l1, double h2, double s2, double l2)
        {
            double a1 = h1 * Math.PI / 180, a2 = h2 * Math.PI / 180;
            double dx = s1 * Math.Cos(a1) - s2 * Math.Cos(a2);
            double dy = s1 * Math.Sin(a1) - s2 * Math.Sin(a2);
            double dz = l1 - l2;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
