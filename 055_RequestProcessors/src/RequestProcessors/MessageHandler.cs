using System;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.Network.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Logging;
using Newtonsoft.Json;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>Hands a client connection's commands (JSON text messages) to the command processors.</summary>
    public interface IMessageHandler
    {
        Task HandleMessageAsync(ClientWebSocketController connection, string commandJson);
        Task ReleaseAsync(ClientWebSocketController connection);
        void SignIn(ClientWebSocketController connection, string authorization);
    }

    /// <summary>
    /// The client protocol at /webapi/ws: Authorize signs the connection in (IAuthorizator over the
    /// command's credentials); every other command of a signed-in connection goes to the processor of its
    /// type, one per type and connection (CommandProcessorCache). Answers are MessageSerializer frames.
    /// </summary>
    internal class MessageHandler : IMessageHandler
    {
        private readonly IAuthorizator _authorizator;
        private readonly ClientResponder _responder;
        private readonly IRequestProcessorLocator _locator;
        private readonly Logger _logger = LoggerFactory.GetLogger("WsCommandProcessors");

        public MessageHandler(IAuthorizator authorizator, ClientResponder responder, IRequestProcessorLocator locator)
        {
            _authorizator = authorizator;
            _responder = responder;
            _locator = locator;
        }

        public async Task HandleMessageAsync(ClientWebSocketController connection, string commandJson)
        {
            BaseClientCommand command = null;
            try
            {
                command = JsonConvert.DeserializeObject<BaseClientCommand>(commandJson);
                if (command.CommandType == CommandType.Authorize)
                {
                    await AuthorizeAsync(connection, JsonConvert.DeserializeObject<AuthorizeCommand>(commandJson));
                    return;
                }
                if (connection.Commands == null)
                {
                    await connection.SendAsync(_responder.CreateNoAccessResponse(command.RequestId, command.CommandType));
                    return;
                }
                var processor = connection.Commands.GetCommandProcessor(command.CommandType, connection);
                await processor.ProcessCommandAsync(commandJson);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Error processing a command: " + command?.CommandType);
                if (command != null)
                    await connection.SendAsync(_responder.CreateErrorResponse(
                        exception is CommandProcessorNotFoundException ? "unknown command" : "unknown error while process command", command));
            }
        }

        private async Task AuthorizeAsync(ClientWebSocketController connection, AuthorizeCommand command)
        {
            var parameters = command.AuthorizeCommandParameters;
            var user = parameters?.AuthInfo == null ? null : _authorizator.TryGetAuthenticatedUser(parameters.AuthInfo);
            if (user == null)
            {
                await connection.SendAsync(_responder.CreateNoAccessResponse(command.RequestId, command.CommandType));
                return;
            }
            if (connection.Commands == null)
            {
                connection.AuthInfo = parameters.AuthInfo;
                connection.WorkspaceId = parameters.ClientId;
                connection.Commands = new CommandProcessorCache(_locator);
            }
            await connection.SendAsync(_responder.CreateSuccess(command));
        }

        /// <summary>
        /// A connection whose handshake carries Basic credentials (another server's WebSocketConnection, which sends no
        /// Authorize command) is signed in with them, as Authorize would; the servers of a system sign in as its config's owner
        /// (the super user, in no user list). Wrong ones leave it signed out.
        /// </summary>
        public void SignIn(ClientWebSocketController connection, string authorization)
        {
            var authInfo = Authenticator.ParseBasicAuthorization(authorization, string.Empty);
            if (authInfo == null || _authorizator.TryGetAuthenticatedUser(authInfo) == null && !_authorizator.AuthenticateSuperUser(authInfo))
                return;
            connection.AuthInfo = authInfo;
            connection.Commands = new CommandProcessorCache(_locator);
        }

        public async Task ReleaseAsync(ClientWebSocketController connection)
        {
            var commands = connection.Commands;
            if (commands == null)
                return;
            await commands.InitializeAsync();   // releases the connection's processors
            commands.Dispose();
        }
    }

    /// <summary>The client connection's WebSocket at /webapi/ws (015 maps it; a new one per connection).</summary>
    [WebSocketRoute("/ws")]
    public class ClientWebSocketController : WebSocketController, CommandContext
    {
        private IMessageHandler _handler;
        private RawFrameHandler _frames;

        internal ICommandHost Commands { get; set; }
        internal AuthInfo AuthInfo { get; set; }
        internal Guid WorkspaceId { get; set; }

        protected override Task OnOpenedAsync()
        {
            _handler = AppServices.ServiceHostFactory.GetInstance().GetServiceProvider().GetService<IMessageHandler>();
            _frames = AppServices.ServiceHostFactory.GetInstance().GetServiceProvider().GetService<RawFrameHandler>();
            var authorization = Context?.Properties?.FirstOrDefault(header => string.Equals(header.Key, "Authorization", StringComparison.OrdinalIgnoreCase)).Value;
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                _handler.SignIn(this, authorization);
            return Task.CompletedTask;
        }

        protected override Task OnMessageReceivedAsync(byte[] message, WebSocketMessageType type)
        {
            // binary messages of a signed-in connection are another server's frames (WebSocketConnection, FrameWrapperSerializer)
            return type == WebSocketMessageType.Text ? _handler.HandleMessageAsync(this, Encoding.UTF8.GetString(message))
                : Commands != null ? _frames.HandleFrameAsync(message) : Task.CompletedTask;
        }

        protected override Task OnClosedAsync(WebSocketCloseStatus? closeStatus, string closeStatusDescription)
        {
            return _handler == null ? Task.CompletedTask : _handler.ReleaseAsync(this);
        }

        public AuthInfo GetAuthInfo() => AuthInfo;
        public Guid GetAssignedWorkspaceId() => WorkspaceId;
        public Task SendAsync(CommandResponse response) => SendBinaryAsync(MessageSerializer.Serialize(response), true);
        public Task SendResponseAsync(CommandResponse response) => SendAsync(response);
        public Task SendCommandAsync(CommandResponse response) => SendAsync(response);
        public Task SendMessage(CommandResponse response) => SendAsync(response);
        public Task CloseConnectionAsync(WebSocketCloseStatus closeStatus, string message) => CloseAsync(closeStatus, message);
    }

    /// <summary>
    /// The command processor of a type: the [CommandHandler] class of this assembly, made with the
    /// connection and the server's services; a connection's scope (BeginLifetimeScope) holds its own
    /// stream session and load monitor, shared by its processors (029's container keeps singletons only), and
    /// its event subscription (made at its first use: its own event source, whose queue takes the connection's events).
    /// </summary>
    internal class WebSocketCommandLocator : IRequestProcessorLocator, IDisposable
    {
        private readonly System.Collections.Generic.Dictionary<Type, object> _scoped;
        private IEventSubscriptionClient _events;

        public WebSocketCommandLocator() { }

        private WebSocketCommandLocator(bool scope)
        {
            _scoped = new System.Collections.Generic.Dictionary<Type, object>
            {
                { typeof(IDataQuerySession), new DataQueryChannelRegistry() }, { typeof(IPlaybackControl), new ConnectionLoadController() },
            };
        }

        public IRequestProcessorLocator BeginLifetimeScope() => new WebSocketCommandLocator(true);

        public CommandProcessor GetWebSocketCommandProcessor(CommandType commandType, CommandContext context)
        {
            var type = typeof(WebSocketCommandLocator).Assembly.GetTypes().FirstOrDefault(t =>
                typeof(CommandProcessor).IsAssignableFrom(t) && t.GetCustomAttribute<CommandHandlerAttribute>()?.CommandType == commandType);
            if (type == null)
                throw new CommandProcessorNotFoundException("No processor for the command " + commandType);
            var services = AppServices.ServiceHostFactory.GetInstance().GetServiceProvider();
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).First();
            var arguments = constructor.GetParameters().Select(p => p.ParameterType == typeof(CommandContext) ? context
                : _scoped != null && _scoped.TryGetValue(p.ParameterType, out var own) ? own
                : _scoped != null && p.ParameterType == typeof(IEventSubscriptionClient) ? EventSubscription(services)
                : p.HasDefaultValue ? p.DefaultValue
                // a service of one edition only (the cloud's camera registry) is none in the other
                : p.ParameterType.IsInterface && !services.IsRegistered(p.ParameterType) ? null : services.GetService(p.ParameterType)).ToArray();
            return (CommandProcessor)constructor.Invoke(arguments);
        }

        private IEventSubscriptionClient EventSubscription(AppServices.ServiceProvider services)
        {
            lock (_scoped)
                return _events ?? (_events = new EventSenderCommandProcessor(services.GetService<ClientResponder>(),
                    new RealTimeChannelManager(services.GetService<Gardalor.RealTimeFrameProviding.IRtChannelsProvider>(), services.GetService<ApiClientFactory>()),
                    services.GetService<ICommonConfigController>(), services.GetService<Gardalor.ConfigProviding.ISingleServerConfigReader>(),
                    services.GetService<IEventDispatcher>()));
        }

        public void Dispose()
        {
            (_scoped?[typeof(IDataQuerySession)] as IDisposable)?.Dispose();
            _events?.Dispose();
        }
    }
}
