using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using ServerCore;
using Log = Imaging.Log;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// The gateway's network server: plain HTTP on 127.0.0.1 at its port. Each connection carries one
    /// request; its first path segment names the request processor (as the processors' registration
    /// attribute gives it). The server checks sign-in (login and password in the query) and the licence
    /// where the processor asks for them, then runs it on the connection. A POST to a typed request's
    /// class name carries the request object binary-serialized and goes to the typed processor.
    /// </summary>
    public class NetworkingServer
    {
        private static readonly ConcurrentDictionary<Guid, DeviceApp> Devices = new ConcurrentDictionary<Guid, DeviceApp>();

        private readonly int _port;
        private readonly string _name;
        private readonly IAuthorizator _authorizator;
        private readonly SdkServerController _serverController;
        private readonly SdkConnectionController _connectionController;
        private SdkRequestActionProcessor _requestActionProcessor;
        private SdkCoreClientModuleConfiguration _configuration = SdkCoreClientModuleConfiguration.GetDefault();
        private volatile bool _insecureClientsAllowed = true;
        private TcpListener _listener;
        private Thread _acceptThread;

        public NetworkingServer(int port, string name, IAuthorizator authorizator, SdkServerController serverController, SdkConnectionController connectionController)
        {
            _port = port;
            _name = name;
            _authorizator = authorizator;
            _serverController = serverController;
            _connectionController = connectionController;
        }

        /// <summary>The clients connected now, by connection id.</summary>
        public static ConcurrentDictionary<Guid, DeviceApp> GetDevices()
        {
            return Devices;
        }

        public void SetRequestActionProcessor(SdkRequestActionProcessor processor)
        {
            _requestActionProcessor = processor;
        }

        public void SetCoreClientConfiguration(SdkCoreClientModuleConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>Whether clients on plain (not encrypted) connections are served; all of this server's are plain.</summary>
        public void SetAccessForInsecureClients(bool allowed)
        {
            _insecureClientsAllowed = allowed;
        }

        public int Port => _listener == null ? _port : ((IPEndPoint)_listener.LocalEndpoint).Port;

        public bool Start()
        {
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, _port);
                _listener.Start();
            }
            catch (SocketException exception)
            {
                Log.Error(exception, _name + ": cannot listen on port " + _port);
                _listener = null;
                return false;
            }
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = _name };
            _acceptThread.Start();
            return true;
        }

        public void Stop()
        {
            _listener?.Stop();
            foreach (var device in Devices.Values.ToList())
                device.Disconnect();
        }

        private void AcceptLoop()
        {
            var listener = _listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (!_insecureClientsAllowed)
                {
                    client.Close();
                    continue;
                }
                var device = new DeviceApp(client);
                Devices[device.Id] = device;
                new Thread(() => Serve(device)) { IsBackground = true, Name = _name + " client" }.Start();
            }
        }

        private void Serve(DeviceApp device)
        {
            try
            {
                var stream = device.Stream;
                stream.ReadTimeout = _configuration.ReadTimeoutMs;
                var request = HttpRequestReader.Read(stream, device.LocalEndPoint, device.RemoteEndPoint);
                if (request == null)
                    return;
                var response = new ResponseWrapper(stream);
                response.SetCloseAfterResponse(true);
                Dispatch(device, request, response);
                if (!response.IsCompleted)
                    response.Complete();
            }
            catch (IOException)
            {
            }
            catch (Exception exception)
            {
                Log.Error(exception, _name + ": request failed");
            }
            finally
            {
                Devices.TryRemove(device.Id, out _);
                device.Disconnect();
            }
        }

        private void Dispatch(DeviceApp device, ServerRequestInfo request, ResponseWrapper response)
        {
            var name = request.GetObjectName().ToLowerInvariant();
            var typed = _requestActionProcessor.FindTypedProcessor(name);
            if (typed != null)
            {
                DispatchTyped(typed, request, response);
                return;
            }
            var processorType = _requestActionProcessor.FindRawProcessor(name, out var registration);
            if (processorType == null)
            {
                Answer(response, HttpStatusCode.NotFound, "Unknown request: " + name);
                return;
            }
            User user = null;
            // The server's own clients (055's ArchiveServiceClient) sign in by a Basic Authorization header instead.
            var authorization = request.Params["login"] == null ? request.GetHeaders()["Authorization"] : null;
            var authInfo = authorization != null ? HeaderAuthInfoFactory.FromHeader(authorization, null)
                : AuthInfo.CreateFromStrings(request.Params["login"], request.Params["password"]);
            if (registration.NeedAuth)
            {
                user = _authorizator.TryGetAuthenticatedUser(authInfo);
                if (user == null)
                {
                    AntiFlood.Register(device.RemoteEndPoint?.Address.ToString());
                    Answer(response, HttpStatusCode.Forbidden, Language.ErrorMessages.IncorrectLoginOrPassword());
                    return;
                }
            }
            if (registration.NeedLicense && !_serverController.IsLicensed())
            {
                Answer(response, HttpStatusCode.Forbidden, Language.ErrorMessages.LicenseError());
                return;
            }
            var processor = (RequestProcessorBase)_requestActionProcessor.Create(processorType);
            device.SetRequestProcessor(processor);
            processor.Attach(request, response, null, user, authInfo);
            processor.Run();
        }

        /// <summary>A typed request: its object binary-serialized in the body; the answer is 200, or 500 with the reason.</summary>
        private void DispatchTyped(Type processorType, ServerRequestInfo request, ResponseWrapper response)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            var requestObject = Gardalor.Util.SerializationHelper.Deserialize(body.ToArray());
            var processor = (ITypedRequestProcessor)_requestActionProcessor.Create(processorType);
            if (requestObject == null || !processor.RequestType.IsInstanceOfType(requestObject))
            {
                Answer(response, HttpStatusCode.BadRequest, "Expected " + processor.RequestType.Name);
                return;
            }
            processor.Attach(null, null, (requestObject as ServerCore.ServerRequest)?.AuthInfo);
            Exception error;
            try
            {
                error = processor.Execute(requestObject, result => { });
            }
            catch (Exception exception)
            {
                error = exception;
            }
            if (error != null)
                Answer(response, HttpStatusCode.InternalServerError, error.Message);
            else
                Answer(response, HttpStatusCode.OK, string.Empty);
        }

        private static void Answer(ResponseWrapper response, HttpStatusCode code, string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.StatusCode = (int)code;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Complete();
        }
    }

    /// <summary>Reads one HTTP/1.x request (request line, headers, Content-Length body) from a connection.</summary>
    internal static class HttpRequestReader
    {
        public static ServerRequestInfo Read(Stream stream, IPEndPoint local, IPEndPoint remote)
        {
            var requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return null;
            var parts = requestLine.Split(' ');
            if (parts.Length < 2)
                return null;
            var headers = new NameValueCollection();
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            var body = new MemoryStream();
            long length;
            if (long.TryParse(headers["Content-Length"], out length) && length > 0)
            {
                var buffer = new byte[8192];
                while (body.Length < length)
                {
                    var read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length - body.Length));
                    if (read <= 0)
                        break;
                    body.Write(buffer, 0, read);
                }
                body.Position = 0;
            }
            var url = new Uri("http://" + (headers["Host"] ?? local.ToString()) + parts[1]);
            return new ServerRequestInfo(parts[0], url, headers, body, local, remote);
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            while (true)
            {
                var b = stream.ReadByte();
                if (b < 0)
                    return bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray());
                if (b == '\n')
                    return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
                bytes.Add((byte)b);
            }
        }
    }

    /// <summary>One client connection and the processor serving it.</summary>
    public class DeviceApp
    {
        private readonly TcpClient _client;
        private object _requestProcessor;

        public DeviceApp(TcpClient client)
        {
            _client = client;
            Stream = client.GetStream();
            LocalEndPoint = (IPEndPoint)client.Client.LocalEndPoint;
            RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public NetworkStream Stream { get; }
        public IPEndPoint LocalEndPoint { get; }
        public IPEndPoint RemoteEndPoint { get; }

        public object GetRequestProcessor() => _requestProcessor;

        public void SetRequestProcessor(object processor) => _requestProcessor = processor;

        public void Disconnect()
        {
            _client.Close();
        }
    }

    /// <summary>Settings of the client side of the server's connections.</summary>
    public class SdkCoreClientModuleConfiguration
    {
        /// <summary>How long the server waits for a client's request, in ms.</summary>
        public int ReadTimeoutMs { get; set; }

        public static SdkCoreClientModuleConfiguration GetDefault()
        {
            return new SdkCoreClientModuleConfiguration { ReadTimeoutMs = 10000 };
        }
    }

    /// <summary>Finds and builds the processor a request names, from the host's registered processors.</summary>
    public class SdkRequestActionProcessor
    {
        private readonly IRequestProcessorLocator _locator;

        public SdkRequestActionProcessor(IRequestProcessorLocator locator)
        {
            _locator = locator;
        }

        public Type FindRawProcessor(string requestName, out RawRequestProcessorRegInfoAttribute registration)
        {
            return _locator.FindRawProcessor(requestName, out registration);
        }

        public Type FindTypedProcessor(string requestTypeName)
        {
            return _locator.FindTypedProcessor(requestTypeName);
        }

        public object Create(Type processorType)
        {
            return _locator.Create(processorType);
        }
    }

    /// <summary>The request processors the host's modules registered, and a new instance of one per request.</summary>
    public interface IRequestProcessorLocator
    {
        Type FindRawProcessor(string requestName, out RawRequestProcessorRegInfoAttribute registration);
        Type FindTypedProcessor(string requestTypeName);
        object Create(Type processorType);
    }

    /// <summary>
    /// Looks processors up among the host's registered ones (raw ones by the name in their attribute, typed
    /// ones by their request class name) and builds each with its constructor arguments from the host's services.
    /// </summary>
    public class RequestProcessorLocator : IRequestProcessorLocator
    {
        private readonly ServiceProvider _services;

        public RequestProcessorLocator(ServiceProvider services)
        {
            _services = services;
        }

        private IEnumerable<Type> Registered()
        {
            var host = AppServices.ServiceHostFactory.GetInstance();
            return host?.GetRequestProcessors()?.GetRequestProcessorTypes() ?? (IEnumerable<Type>)new Type[0];
        }

        public Type FindRawProcessor(string requestName, out RawRequestProcessorRegInfoAttribute registration)
        {
            foreach (var type in Registered())
            {
                var attribute = type.GetCustomAttribute<RawRequestProcessorRegInfoAttribute>();
                if (attribute != null && string.Equals(attribute.RequestName, requestName, StringComparison.OrdinalIgnoreCase))
                {
                    registration = attribute;
                    return attribute.RequestProcessorType ?? type;
                }
            }
            registration = null;
            return null;
        }

        public Type FindTypedProcessor(string requestTypeName)
        {
            foreach (var type in Registered())
            {
                if (!typeof(ITypedRequestProcessor).IsAssignableFrom(type) || type.IsAbstract)
                    continue;
                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(TypedRequestProcessor<>)
                        && string.Equals(baseType.GetGenericArguments()[0].Name, requestTypeName, StringComparison.OrdinalIgnoreCase))
                        return type;
            }
            return null;
        }

        public object Create(Type processorType)
        {
            var constructor = processorType.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => !c.IsPrivate)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters().Select(p => _services.GetService(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
