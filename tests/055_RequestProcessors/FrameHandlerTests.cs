extern alias rp055;
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor;
using Gardalor.Network;
using Gardalor.NetworkServer;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestProcessors
{
    [Collection("Licensing")]
    public class FrameHandlerTests
    {
        class Module : global::AppServices.HostModule
        {
            public override void RegisterSubModules(global::AppServices.SubModuleRegistry modules, global::AppServices.ModuleRegistrationContext context) => modules.AddModule<rp.AppServicesModule>();
            public override void RegisterServices(global::AppServices.ModuleServiceRegistry services, global::AppServices.ModuleRegistrationContext context) =>
                services.AddInstance(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? new User { Name = "op" } : (object)false));
        }

        class Handler : global::AppServices.CommandHandler
        {
            public void Handle(global::AppServices.ServiceProvider serviceProvider) { }
            public void Dispatch(global::AppServices.CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        class Resolver : IWebApiDependencyResolver, IWebSocketControllerResolver
        {
            public IEnumerable<Type> GetImplementations(Type serviceType) => new[] { typeof(rp.ClientWebSocketController) };
            public object GetWebSocketControllerType(Type controllerType) => Activator.CreateInstance(controllerType);
        }

        /// <summary>
        /// A frame another server's link (WebSocketConnection, signed in by its handshake) sends to /webapi/ws reaches the
        /// FrameSink of the server serving it (ClientWebSocketController, RawFrameHandler) with its camera and bytes.
        /// </summary>
        [Fact]
        public void AFrameSentOverTheLinkReachesTheFrameSink()
        {
            var host = global::AppServices.ServiceHostFactory.Start<Module>(new global::ServiceHosting.ServiceHost(new Handler(), new global::App.Client.ServerService("FrameHandlerTest")),
                new global::ServiceHosting.StartupArguments(new[] { "exe" }, true));
            var received = new System.Threading.Tasks.TaskCompletionSource<Tuple<Guid, Gardalor.Frames.RawFrame>>();
            host.GetServiceProvider().GetService<sc.FrameSink>().FrameReceived += (channel, frame) => received.TrySetResult(Tuple.Create(channel, frame));
            var ports = new Tests.NetworkServer.Ports();
            var service = new NetworkServerService(null, new Resolver(), ports, null);
            service.SetRequestProcessorsFactory(new Tests.NetworkServer.Factory());
            service.Start(new ServerStartOptions(Guid.NewGuid()));
            try
            {
                using (var link = new rp.WebSocketConnection(new rp.ConnectionSettings(new Gardalor.ClientServer.ServerUrls("http://127.0.0.1:" + ports.WebApi),
                    Gardalor.AuthInfo.CreateFromStrings("op", "pw")), new sc.AgentSettings()))
                {
                    link.StartAsync().Wait();
                    for (var i = 0; i < 100 && !link.GetIsConnected(); i++)
                        Thread.Sleep(100);
                    var camera = Guid.NewGuid();
                    var frame = RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame { TimeStamp = DateTime.UtcNow, UndecodedRefData = new ArchiveKeys.ChunkBytes(new byte[] { 0, 0, 0, 1, 0x65, 9 }) });
                    link.SendAsync(rp.FrameWrapperSerializer.Serialize(frame, camera)).Wait();
                    Assert.True(received.Task.Wait(10000));
                    Assert.Equal(camera, received.Task.Result.Item1);
                    Assert.Equal(new byte[] { 0, 0, 0, 1, 0x65, 9 }, received.Task.Result.Item2.UndecodedRefData.GetPixels());
                }
            }
            finally
            {
                service.Stop();
            }
        }

    }
}
