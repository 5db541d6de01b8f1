using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using HeatMaps.Common;

namespace Tests.HeatMaps
{
    /// <summary>
    /// An archive the test fills: special events by channel and time, searched as the archive does,
    /// and a grey 80x60 frame for any moment.
    /// </summary>
    internal class HeatMapArchive : IArchiveService
    {
        public readonly List<Tuple<Guid, RawEvent>> Events = new List<Tuple<Guid, RawEvent>>();

        public void Add(Guid channel, RawEvent rawEvent, DateTime time)
        {
            rawEvent.EventTime = time;
            lock (Events)
                Events.Add(Tuple.Create(channel, rawEvent));
        }

        /// <summary>
        /// A dump of a 40x30 field whose columns from..to hold the value.
        /// </summary>
        public static HeatMapDbDumpEvent Dump(int from, int to, byte value, int period)
        {
            var field = new byte[40 * 30];
            for (var y = 0; y < 30; y++)
                for (var x = from; x <= to; x++)
                    field[y * 40 + x] = value;
            return new HeatMapDbDumpEvent(new MotionActivity<byte> { Field = field, Width = 40, Height = 30, Period = period });
        }

        private class Stored : IArchiveEvent
        {
            public Stored(Guid channel, RawEvent rawEvent)
            {
                ChannelId = channel;
                RawEvent = rawEvent;
            }

            public Guid ChannelId { get; }
            public EventCategories EventCategory => EventCategories.Info;
            public RawEvent RawEvent { get; }
            public int Compare(object x, object y) => 0;
            public int CompareTo(object obj) => 0;
        }

        public FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest r)
        {
            lock (Events)
            {
                var found = Events.Where(e => e.Item2.GetType().GUID == r.SelectedEventTypeId && r.SelectedChannels.Items.Contains(e.Item1)
                                              && (r.StartTime == null || e.Item2.EventTime >= r.StartTime) && (r.FinishTime == null || e.Item2.EventTime <= r.FinishTime));
                found = r.IsSearchFromBegin ? found.OrderBy(e => e.Item2.EventTime) : found.OrderByDescending(e => e.Item2.EventTime);
                return new FindSpecialEventsResult(null, found.Skip(r.Offset).Take(r.Limit).Select(e => (IArchiveEvent)new Stored(e.Item1, e.Item2)).ToArray());
            }
        }

        public FindSpecialEventsResult FindSpecialEventsPaged(FindSpecialEventsRequest r) => FindSpecialEvents(r);

        public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction)
        {
            width = 80;
            height = 60;
            format = 0;
            stride = 240;
            data = Enumerable.Repeat((byte)128, stride * height).ToArray();
            frameTime = time;
            return true;
        }

        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
        public List<ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => new List<ChannelFilter>();
        public List<RawChannelInfo> GetChannelInfos(Guid? channelId) => new List<RawChannelInfo>();
        public Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(FindUnifiedLogEventsRequest request) => Task.FromResult<FindUnifiedLogEventsResult>(null);
    }

    /// <summary>
    /// An object of an interface answering the named members (properties by name) and defaults otherwise.
    /// </summary>
    internal class Fake<T> : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> _answers;

        private Fake(Dictionary<string, Func<object[], object>> answers) : base(typeof(T))
        {
            _answers = answers;
        }

        public static T Create(Dictionary<string, Func<object[], object>> answers) => (T)new Fake<T>(answers).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
            var result = _answers.TryGetValue(name, out var answer) ? answer(call.Args)
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// The system configuration of a test: its channels (named cameras), plans and plug-in settings.
    /// </summary>
    internal static class HeatMapConfiguration
    {
        public static ICameraSettings Camera(Guid id, string name) =>
            Fake<ICameraSettings>.Create(new Dictionary<string, Func<object[], object>> { ["Id"] = a => id, ["Name"] = a => name });

        public static ISystemConfiguration Create(Dictionary<Guid, string> cameras, List<IFloorPlan> plans = null, object generalSettings = null, object channelSettings = null)
        {
            var channels = cameras.Select(c => Camera(c.Key, c.Value)).ToList();
            return Fake<ISystemConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["FindChannel"] = a => channels.FirstOrDefault(c => c.Id == (Guid)a[0]),
                ["GetChannels"] = a => channels,
                ["GetPlans"] = a => plans ?? new List<IFloorPlan>(),
                ["FindGeneralPluginSettings"] = a => generalSettings,
                ["GetFullPluginSettingsForChannel"] = a => new ContextPair { First = generalSettings, Second = channelSettings },
            });
        }
    }

    /// <summary>
    /// A floor plan: its picture file and its layout (cameras with their fields of view).
    /// </summary>
    internal class FloorPlan : IFloorPlan
    {
        private readonly string _image;
        private readonly Gardalor.ConfigProviding.Plan _layout;

        public FloorPlan(string name, string image, Gardalor.ConfigProviding.Plan layout)
        {
            Name = name;
            _image = image;
            _layout = layout;
        }

        public Guid ImageId { get; } = Guid.NewGuid();
        public string Name { get; }
        public string GetFullPathToImage() => _image;
        public object GetSource() => _layout;

        /// <summary>
        /// A white plan picture of 200x150 with one camera whose view covers (20,20)-(120,100).
        /// </summary>
        public static FloorPlan Create(string name, Guid camera)
        {
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gardalor-plan-" + Guid.NewGuid().ToString("N") + ".png");
            using (var plan = new System.Drawing.Bitmap(200, 150))
            {
                using (var g = System.Drawing.Graphics.FromImage(plan))
                    g.Clear(System.Drawing.Color.White);
                plan.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            var view = new Gardalor.Config.CameraFieldOfView
            {
                TopLeftPoint = new System.Windows.Point(20, 20), TopRightPoint = new System.Windows.Point(120, 20),
                BottomRightPoint = new System.Windows.Point(120, 100), BottomLeftPoint = new System.Windows.Point(20, 100)
            };
            var layout = new Gardalor.ConfigProviding.Plan();
            layout.cameras.Add(new Gardalor.Config.PlanCamera { channel_id = camera, CameraFieldOfView = view });
            return new FloorPlan(name, file, layout);
        }
    }
}
