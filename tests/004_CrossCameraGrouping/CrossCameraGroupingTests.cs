using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using AppServices;
using CrossCameraGrouping;
using Gardalor.Analysis;
using Gardalor.Analysis.CrossCameraTracking;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;
using ServiceHosting;
using Tests.PluginLoading;
using Xunit;

namespace Tests.CrossCameraGrouping
{
    /// <summary>
    /// 004 loaded through the server's plug-in loader, its module hosted as the server hosts modules,
    /// its objects kept in the PostgreSQL of .ci/run (127.0.0.1:5432, password GARDALOR_PG_PASSWORD).
    /// </summary>
    [Collection("InteractiveSearch")]
    public class CrossCameraGroupingTests
    {
        private class Service : ServiceProcessDescription { public Service() : base("InteractiveSearchTest") { } }

        private class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(AppServices.CommandRequest request) { }
            public void Release() { }
        }

        private class Root : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                var type = typeof(McIndex).Assembly.GetType("CrossCameraGrouping.InteractiveSearchModuleRegistration");
                modules.AddModuleInstance((HostModule)Activator.CreateInstance(type, true));
            }
        }

        /// <summary>An archive holding footage of the given channels from 'from' to 'to'.</summary>
        internal class Archive : Timing.IArchive
        {
            private readonly DateTime from, to;
            private readonly Guid[] channels;
            public Archive(DateTime from, DateTime to, params Guid[] channels) { this.from = from; this.to = to; this.channels = channels; }
            public DateTime? oA95r8fLJIi() => null;
            public bool GetArchiveInfo(bool withChannels, ArchiveChannelType channelType, out ArchiveServerInfo info)
            {
                info = new ArchiveServerInfo();
                foreach (var c in channels)
                    info.ChannelsInfo.Add(new ArchiveChannelInfo(c) { FirstFrameTime = from, LastFrameTime = to });
                return true;
            }
            public int SearchSecondaryData(List<Guid> c, InteractiveSearchParams p, ArchiveTypes a, ref List<FramePartLink> parts) => throw new NotSupportedException();
            public int SearchTrackFrameParts(List<Guid> c, InteractiveSearchParams p, ArchiveTypes a, out List<FramePartLink> parts) => throw new NotSupportedException();
        }

        /// <summary>
        /// Each test's objects come after those of the tests before it: the object database adds a
        /// partition only from an object's time on, so objects older than the first partition are not kept.
        /// </summary>
        internal static DateTime Start;

        internal static float[] Embedding(float value) => Enumerable.Repeat(value, 24).ToArray();

        internal static McIndex Person(float value, float r) =>
            new McIndex(new PersonIndex(Embedding(value), new List<ObjectColor> { new ObjectColor(r, 0, 0), new ObjectColor(0, 0, 1) }, false));

        /// <summary>Stores a moving object of the channel at Start + seconds, the way 039 publishes one.</summary>
        internal static Guid Store(Guid channel, double seconds, McIndex index, double left = 0.1)
        {
            var storage = MoDbStorageManager.GetInstance().GetStorage(channel, DatabaseConnection.CreateModbConnection("127.0.0.1", 5432, "postgres",
                Environment.GetEnvironmentVariable("GARDALOR_PG_PASSWORD")), null);
            Assert.True(storage.IsInitialized());
            var signature = index.ObjectIndex;
            var id = Guid.NewGuid();
            var e = new MotionObjectEvent(Start.AddSeconds(seconds), null, id, Guid.NewGuid(), left, 0.2, left + 0.2, 0.8, index.Serialize(), null,
                (int)signature.ObjectClass, signature.ObjectSubClass, (signature as PersonIndex)?.Embedding ?? (signature as VehicleIndex)?.Embedding);
            Assert.True(storage.SaveMotionEventAsync(channel, e).Wait(60000));
            return id;
        }

        /// <summary>Runs a request through the processor the module registered, with its services injected; returns what it streamed.</summary>
        internal static List<object> Run(string processor, object request)
        {
            var host = ServiceHostFactory.Start<Root>(new ServiceHosting.ServiceHost(new Handler(), new Service()), new StartupArguments(new string[0], false));
            var type = host.GetRequestProcessors().GetRequestProcessorTypes().Single(t => t.Name == processor);
            var ctor = type.GetConstructors().Single();
            var instance = (ITypedRequestProcessor)ctor.Invoke(ctor.GetParameters().Select(p => host.GetServiceProvider().GetService(p.ParameterType)).ToArray());
            var sent = new List<object>();
            var error = instance.Execute(request, sent.Add);
            Assert.Null(error);
            return sent;
        }

        internal static InteractiveSearchParams Search(params Guid[] channels) => new InteractiveSearchParams
        {
            place = new Rect(0, 0, 1, 1),
            objectsNum = 50,
            fromTime = Start,
            toTime = Start.AddMinutes(5),
            ChannelParams = channels.Select(c => new InteractiveSearchChannelParams { Channel = c, FromTime = Start, ToTime = Start.AddMinutes(5) }).ToList(),
            IndexatorParams = new InteractiveSearchIndexatorParams()
        };

        [Fact]
        public void LoadedPluginRegistersTheObjectEventAndTheIndexFormat()
        {
            var registry = PluginFolder.Load(null, "004_CrossCameraGrouping");

            Assert.Equal("InteractiveSearch.Common", registry.Plugins[new Guid("85E16CBC-E673-40D1-9D99-CA48784BBC74")].Name);
            Assert.Equal("Index V2", registry.Plugins[new Guid("2C7BA1AA-EAD5-4723-85DF-49B10A4B04CD")].Name);
            Assert.Contains(typeof(MotionObjectEvent), registry.EventTypes);
            // The registered format reads a person index back with its class, colours and embedding.
            var read = (McIndex)Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(Person(3, 1).Serialize());
            Assert.Equal(PossibleClasses.Human, read.GetObjectClass());
            Assert.Equal(Embedding(3), ((PersonIndex)read.ObjectIndex).Embedding);
            Assert.Null(Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(new byte[10]));
        }

        [Fact]
        public void StoredObjectsAreFoundInPostgreSqlByClassAndByAppearance()
        {
            PluginFolder.Load(null, "004_CrossCameraGrouping");
            Start = DateTime.UtcNow;
            var channel = Guid.NewGuid();
            ArchiveHelper.CurrentArchiveHelper = new Archive(Start, Start.AddMinutes(5), channel);
            var red = Store(channel, 1, Person(0, 1));
            var blue = Store(channel, 2, Person(100, 0.1f));
            var car = Store(channel, 3, new McIndex(new VehicleIndex(Embedding(0), new ObjectColor(1, 1, 1), 2, false)));

            var all = Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = Search(channel) });
            Assert.Equal(new[] { red, blue, car }, all.OfType<FramePartLink>().Select(l => l.id));
            Assert.True(((ArchiveFramePartResultStatus)all.Last()).SearchFinished);

            var persons = Search(channel);
            persons.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
            Assert.Equal(new[] { red, blue }, Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = persons }).OfType<FramePartLink>().Select(l => l.id));

            // By appearance: the embedding distance in the database keeps the object like the pattern.
            var likeRed = Search(channel);
            likeRed.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
            likeRed.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = channel, Index = Person(1, 1).Serialize() });
            var found = Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = likeRed }).OfType<FramePartLink>().ToList();
            Assert.Equal(new[] { red }, found.Select(l => l.id));
            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.8 }, new[] { found[0].place.Left, found[0].place.Top, found[0].place.Right, found[0].place.Bottom }.Select(v => Math.Round(v, 6)));

            // A request naming no channel is refused before it runs.
            Assert.NotNull(new SearchRequestValidation().ValidateRequest(new InteractiveSearchRequest(), null));
        }

        [Fact]
        public void AndSearchByDrawnPatternsKeepsOnlyObjectsLikeEveryPattern()
        {
            PluginFolder.Load(null, "004_CrossCameraGrouping");
            Start = DateTime.UtcNow;
            var channel = Guid.NewGuid();
            ArchiveHelper.CurrentArchiveHelper = new Archive(Start, Start.AddMinutes(5), channel);
            McIndex Dressed(ObjectColor top, bool drawn) => new McIndex(new PersonIndex(Embedding(0), new List<ObjectColor> { top, drawn ? new ObjectColor(0, 0, 1) : new ObjectColor(0.07f, 0.07f, 0.63f) }, drawn));
            // Seen in a red and in a green top (as a drawn colour looks on camera), both in blue trousers.
            var red = Store(channel, 1, Dressed(new ObjectColor(0.63f, 0.07f, 0.07f), false));
            var green = Store(channel, 2, Dressed(new ObjectColor(0.07f, 0.63f, 0.07f), false));

            IEnumerable<Guid> Find(SearchPatternCondition condition)
            {
                var search = Search(channel);
                search.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
                search.IndexatorParams.SearchCondition = condition;
                search.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = channel, Index = Dressed(new ObjectColor(1, 0, 0), true).Serialize() });
                search.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = channel, Index = Dressed(new ObjectColor(0, 1, 0), true).Serialize() });
                return Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = search }).OfType<FramePartLink>().Select(l => l.id);
            }
            Assert.Equal(new[] { red, green }, Find(SearchPatternCondition.OROperation));
            // In AND mode an object must look like both drawn persons: neither does.
            Assert.Empty(Find(SearchPatternCondition.ANDOperation));
        }

        [Fact]
        public void FewPatternsSelectEachDrawnPatternOnce()
        {
            var drawn = Person(1, 1);
            var patterns = new List<IndexatorPattern>
            {
                new IndexatorPattern { IsStartedCrossCameraPatterns = true, IsDrawnManually = true, Deserialized = drawn },
                new IndexatorPattern { IsStartedCrossCameraPatterns = true, Deserialized = Person(50, 0.1f) }
            };
            var selected = new List<MotionObjectIndex>();
            new SearchIndexSelector().SelectIndexes(patterns, ref selected);
            Assert.Equal(new MotionObjectIndex[] { drawn }, selected);
        }

        [Fact]
        public void RouteTimesGoThroughThePassagesBetweenPlans()
        {
            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid(), c3 = Guid.NewGuid(), a1 = Guid.NewGuid(), b1 = Guid.NewGuid();
            Guid planA = Guid.NewGuid(), planB = Guid.NewGuid();
            // Plan A: two cameras 50 units apart and a passage to plan B; plan B: a camera 30 units from
            // its end of the passage, a two-minute walk. At scale 4 a unit is a second.
            var plans = new List<Timing.Plan>
            {
                new Timing.Plan { Id = planA, cameras = { new Timing.PlanCamera { channel_id = c1 }, new Timing.PlanCamera { channel_id = c2, abscissa = 40, ordinata = 30 } },
                    coord_links = { new Timing.PlanLink { id = a1, id2 = b1, target_plan = planB, abscissa = 40 } } },
                new Timing.Plan { Id = planB, cameras = { new Timing.PlanCamera { channel_id = c3 } },
                    coord_links = { new Timing.PlanLink { id = b1, id2 = a1, target_plan = planA, ordinata = 30, distance = 2 } } }
            };
            var route = new InteractiveSearchModule().GetDetectionFactory();
            route.Initialize(plans);

            var travel = route.GetTravelTimes(c1, DateTime.MinValue);
            Assert.Equal(new[] { 0d, 50, 190 }, new[] { c1, c2, c3 }.Select(c => travel[c].TotalSeconds));
            var seen = new DateTime(2026, 1, 1, 12, 0, 0);
            var other = Guid.NewGuid();
            // The earliest arrival at each camera from where the object was seen; a channel on no plan keeps its own time.
            var arrival = route.GetArrivalTimes(new List<Tuple<Guid, DateTime>> { Tuple.Create(c2, seen), Tuple.Create(other, seen) });
            Assert.Equal(new[] { seen.AddSeconds(50), seen, seen.AddSeconds(180), seen }, new[] { c1, c2, c3, other }.Select(c => arrival[c]));
        }

        [Fact]
        public void CrossCameraStepStreamsTheMatchesOfEachChannelInGroups()
        {
            PluginFolder.Load(null, "004_CrossCameraGrouping");
            Start = DateTime.UtcNow;
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), unrecorded = Guid.NewGuid();
            ArchiveHelper.CurrentArchiveHelper = new Archive(Start, Start.AddMinutes(5), first, second);
            // The person walks across the first camera, then appears on the second; someone else passes by.
            var onFirst = new[] { Store(first, 10, Person(0, 1), 0.1), Store(first, 10.5, Person(0, 1), 0.15), Store(first, 11, Person(0, 1), 0.2) };
            var onSecond = Store(second, 60, Person(0, 1), 0.5);
            Store(second, 61, Person(100, 0.1f), 0.1);

            var search = Search(first, second);
            search.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
            search.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = first, Index = Person(0, 1).Serialize() });
            var sent = Run("CrossCameraTrackingStepRequestProcessor", new CrossCameraTrackingProcessStepRequest { SearchParams = search });

            // The three sightings on the first camera form one track (one second long), sent as its one
            // representative: member 1 of 3, the group named after it.
            var links = sent.OfType<FramePartLink>().ToList();
            Assert.Equal(new[] { onFirst[0], onSecond }, links.Select(l => l.id));
            Assert.Equal(onFirst[0], links[0].GroupId);
            Assert.Equal(3, links[0].GroupMemberCount);
            Assert.Equal(1, links[1].GroupMemberCount);
            Assert.True(sent.OfType<ArchiveFramePartResultStatus>().Last().SearchFinished);

            // Channels without footage in the range end the step at once.
            var none = Search(unrecorded);
            none.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = unrecorded, Index = Person(0, 1).Serialize() });
            var status = Run("CrossCameraTrackingStepRequestProcessor", new CrossCameraTrackingProcessStepRequest { SearchParams = none }).OfType<ArchiveFramePartResultStatus>().Single();
            Assert.True(status.NoArchive);
        }
        /// <summary>
        /// Another video server of a multi-server system (stand-in): answers each request on its port with
        /// 004's step processor run in process (behind the licence check), as a server runs it.
        /// </summary>
        private sealed class OtherServer : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<object> Requests = new List<object>();

            public OtherServer()
            {
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (var client = listener.AcceptTcpClient())
                            {
                                object request;
                                if (!Gardalor.Network.RequestFraming.TryReadObject(client.GetStream(), out request))
                                    continue;
                                lock (Requests) Requests.Add(request);
                                foreach (var answer in Run("CrossCameraTrackingStepRequestProcessor", request))
                                    Gardalor.Network.RequestFraming.WriteObject(client.GetStream(), answer);
                            }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public Gardalor.Config.SecServer Server => new Gardalor.Config.SecServer { Id = Guid.NewGuid(), Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };

            public void Dispose() => listener.Stop();
        }

        /// <summary>The client's config: the servers and the server each channel is bound to.</summary>
        private class ClientConfig : Gardalor.Config.IMultiServerConfigReader, Gardalor.Config.ICommonConfigReader
        {
            private readonly Gardalor.Config.CommonConfig config = new Gardalor.Config.CommonConfig();
            public void Bind(Guid channel, Gardalor.Config.SecServer server)
            {
                config.Servers.Add(server);
                config.ChannelsBindings[channel] = new Gardalor.Config.ChannelBindings { ServerId = server.Id };
            }
            public Gardalor.Config.CommonConfig GetCommonConfig() => config;
            public bool ConfigExists => true;
            public IEnumerable<Gardalor.Config.SecServer> Servers => config.Servers;
            public string GetServerName(Guid serverId) => null;
        }

        /// <summary>A client's UI thread: posted work runs one item after another on one thread.</summary>
        private sealed class UiThread : SynchronizationContext
        {
            private readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
            public UiThread()
            {
                new Thread(() => { SetSynchronizationContext(this); foreach (var a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            }
            public override void Post(SendOrPostCallback d, object state) => work.Add(() => d(state));
        }

        [Fact]
        public void MultiServerSearchAsksEachChannelsServerAndMergesWhatTheyFind()
        {
            PluginFolder.Load(null, "004_CrossCameraGrouping");
            Start = DateTime.UtcNow;
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            ArchiveHelper.CurrentArchiveHelper = new Archive(Start, Start.AddMinutes(5), first, second);
            // The person seen on the first camera (the search starts from it), then on the second; someone else passes by.
            var seen = Store(first, 10, Person(0, 1));
            var onSecond = Store(second, 60, Person(0, 1), 0.5);
            Store(second, 61, Person(100, 0.1f), 0.1);
            using (var one = new OtherServer())
            using (var two = new OtherServer())
            {
                var servers = new ClientConfig();
                servers.Bind(first, one.Server);
                servers.Bind(second, two.Server);
                var search = Search(first, second);
                search.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
                search.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = first, Index = Person(0, 1).Serialize() });
                var found = new List<FramePartLink>();
                bool? noArchive = null;
                var done = new ManualResetEventSlim();
                new UiThread().Post(_ => new InteractiveSearchCoordinator(search, new Md5Prov(new Gardalor.AuthInfo { UserName = "op" }), servers, d => found.Add(d.Link),
                    n => { noArchive = n; done.Set(); }, new FramePartLink(seen, first, Start.AddSeconds(10), null, new Rect(), null),
                    new Dictionary<Guid, List<Guid>> { { first, new List<Guid> { first } }, { second, new List<Guid> { second } } }).StartSearches(), null);

                Assert.True(done.Wait(60000));
                Assert.False(noArchive);
                // Each server got one step for its own channel, signed in as the client; the object the search started from is not sent back.
                Assert.Equal(first, ((Gardalor.Analysis.CrossCameraTracking.CrossCameraTrackingProcessStepRequest)Assert.Single(one.Requests)).SearchParams.ChannelParams.Single().Channel);
                Assert.Equal("op", ((Gardalor.ClientServer.ServerRequest)Assert.Single(two.Requests)).AuthInfo.UserName);
                Assert.Equal(new[] { onSecond }, found.Select(l => l.id));
            }
        }
    }
}
