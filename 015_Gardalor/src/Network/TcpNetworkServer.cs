using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AppEnvironment;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Gardalor.Network
{
    /// <summary>
    /// TCP request server: listens on its port while connected; connections are refused while disabled.
    /// Each connection carries requests of the binary client protocol (frames: RequestFraming): a request
    /// goes to the registered typed processor of its type, built for this request, after the checks its
    /// registration asks for (sign-in, licence); each object it sends is one answer frame, a refusal or
    /// failure is answered with the exception, and an empty frame ends the answer. A connection that starts
    /// with an HTTP method carries one HTTP request for the registered HTTP processor its path names.
    /// A request that comes over a peer link (023) is answered the same way (HandleRequest).
    /// </summary>
    class TcpNetworkServer : Gardalor.ClientServer.ClientLib.IPeerMessageHandler
    {
        private readonly int _port;
        private readonly string _name;
        private readonly IAuthorizator _authorizator;
        private TcpListener _listener;
        private volatile bool _enabled = true;
        private IRequestProcessorsFactory _requestProcessorsFactory;

        public TcpNetworkServer(int port, Guid guid, string name, IAuthorizator authorizator,
            Gardalor.NetworkServer.IExternalProxyConnectionChecker proxyChecker, IConnectionFactory connectionFactory)
        {
            _port = port;
            _name = name;
            _authorizator = authorizator;
        }

        public void SetRequestProcessorsFactory(IRequestProcessorsFactory factory)
        {
            _requestProcessorsFactory = factory;
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        public bool Connect()
        {
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, _port);
                _listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }
            new Thread(AcceptLoop) { IsBackground = true, Name = _name }.Start();
            return true;
        }

        public void Disconnect()
        {
            _listener?.Stop();
        }

        private void AcceptLoop()
        {
            var listener = _listener;
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    if (!_enabled)
                    {
                        client.Close();
                        continue;
                    }
                    new Thread(() => Serve(client)) { IsBackground = true, Name = _name + " client" }.Start();
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
            catch (InvalidOperationException) { }   // stopped before the first accept
        }

        private void Serve(TcpClient client)
        {
            var remote = (IPEndPoint)client.Client.RemoteEndPoint;
            var clientData = new ClientData(remote.Address.ToString(), remote.Port, Guid.NewGuid());
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    if (IsHttpRequest(client))
                    {
                        ServeHttp(stream, (IPEndPoint)client.Client.LocalEndPoint, remote);
                        return;
                    }
                    while (_enabled)
                    {
                        object request;
                        if (!RequestFraming.TryReadObject(stream, out request))
                            continue;
                        Answer(request, clientData, stream);
                    }
                }
            }
            catch (EndOfStreamException) { }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (Exception exception)
            {
                Gardalor.NetworkServer.ErrorLogger.LogException(exception, _name + ": request failed");
            }
        }

        /// <summary>An HTTP request starts with its method; a request frame starts with its length.</summary>
        private static bool IsHttpRequest(TcpClient client)
        {
            var start = new byte[4];
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (client.Available < start.Length && client.Connected && DateTime.UtcNow < deadline)
                Thread.Sleep(5);
            int read = client.Client.Receive(start, 0, 4, SocketFlags.Peek);
            var text = System.Text.Encoding.ASCII.GetString(start, 0, read);
            return new[] { "GET ", "POST", "PUT ", "HEAD", "DELE", "OPTI" }.Contains(text);
        }

        /// <summary>
        /// One HTTP request: its first path segment names the registered HTTP processor ([RawRequestProcessorRegInfo]),
        /// which answers after the checks its registration asks for (sign-in by the login and password parameters, licence).
        /// </summary>
        private void ServeHttp(NetworkStream stream, IPEndPoint local, IPEndPoint remote)
        {
            stream.ReadTimeout = 10000;
            var requestLine = ReadLine(stream).Split(' ');
            var headers = new System.Collections.Specialized.NameValueCollection();
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            long length;
            var body = new MemoryStream(long.TryParse(headers["Content-Length"], out length) && length > 0 ? ReadExactly(stream, (int)length) : new byte[0]);
            var url = new Uri("http://" + (headers["Host"] ?? local.ToString()) + (requestLine.Length > 1 ? requestLine[1] : "/"));
            var name = url.AbsolutePath.Trim('/').Split('/')[0];
            RawRequestProcessorRegInfoAttribute registration = null;
            var processorType = (_requestProcessorsFactory?.GetRequestProcessorTypes() ?? (IReadOnlyList<Type>)new Type[0])
                .FirstOrDefault(t => (registration = t.GetCustomAttribute<RawRequestProcessorRegInfoAttribute>()) != null
                    && string.Equals(registration.RequestName ?? "", name, StringComparison.OrdinalIgnoreCase));
            if (processorType == null)
            {
                AnswerHttp(stream, 404, "Unknown request: " + name);
                return;
            }
            var query = System.Web.HttpUtility.ParseQueryString(url.Query);
            var authInfo = AuthInfo.CreateFromStrings(query["login"], query["password"]);
            User user = null;
            if (registration.NeedAuth && (user = Authenticate(authInfo)) == null)
            {
                ServerCore.AntiFlood.Register(remote.Address.ToString());
                AnswerHttp(stream, 403, "Incorrect login or password");
                return;
            }
            if (registration.NeedLicense && !IsLicensed())
            {
                AnswerHttp(stream, 403, "License error");
                return;
            }
            object created;
            try
            {
                created = CreateProcessor(registration.RequestProcessorType ?? processorType);
            }
            catch (Exception exception)
            {
                AnswerHttp(stream, 500, (exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception).Message);
                return;
            }
            var processor = created as IHttpRequestProcessor;
            if (processor == null)
            {
                AnswerHttp(stream, 501, "Not served over this port: " + name);
                return;
            }
            processor.ProcessHttpRequest(requestLine[0], url, headers, body, local, remote, stream, authInfo, user);
        }

        private static void AnswerHttp(Stream stream, int status, string text)
        {
            var data = System.Text.Encoding.UTF8.GetBytes(text);
            var head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status +
                "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(data, 0, data.Length);
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                bytes.Add((byte)b);
            return System.Text.Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int offset = 0, read;
            while (offset < count && (read = stream.Read(buffer, offset, count - offset)) > 0)
                offset += read;
            return buffer;
        }

        /// <summary>
        /// A request that came over a peer link: its data is one request frame, the answer is the answer frames
        /// and the end frame, as on a connection.
        /// </summary>
        public byte[] HandleRequest(Gardalor.ClientServer.ClientLib.PeerRequestData request)
        {
            var remote = request.RemoteEndPoint;
            object received;
            RequestFraming.TryReadObject(new MemoryStream(request.Data), out received);
            var answers = new MemoryStream();
            Answer(received, new ClientData(remote?.Address.ToString(), remote?.Port ?? 0, Guid.NewGuid()), answers);
            return answers.ToArray();
        }

        private void Answer(object request, ClientData clientData, Stream stream)
        {
            Process(request, clientData, answer => RequestFraming.WriteObject(stream, answer));
            RequestFraming.WriteEnd(stream);
        }

        private void Process(object request, ClientData clientData, Action<object> send)
        {
            var processorType = request == null ? null : FindProcessor(request.GetType());
            if (processorType == null)
            {
                send(new GardalorException("Unknown request: " + (request == null ? "null" : request.GetType().FullName)));
                return;
            }
            var registration = processorType.GetCustomAttribute<RequestProcessorRegInfoAttribute>();
            var authInfo = request.GetType().GetProperty("AuthInfo")?.GetValue(request) as AuthInfo;
            User user = null;
            if (registration != null && registration.NeedAuth)
            {
                user = Authenticate(authInfo);
                if (user == null)
                {
                    ServerCore.AntiFlood.Register(clientData.ClientAddress);
                    send(new GardalorException("Incorrect login or password"));
                    return;
                }
            }
            if (registration == null || registration.NeedLicense)
            {
                if (!IsLicensed())
                {
                    send(new GardalorException("License error"));
                    return;
                }
            }
            Exception error;
            try
            {
                var processor = (ITypedRequestProcessor)CreateProcessor(processorType);
                processor.Attach(clientData, user, authInfo);
                error = processor.Execute(request, send);
            }
            catch (Exception exception)
            {
                error = exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
            }
            if (error != null)
                send(error);
        }

        /// <summary>The registered typed processor of this request type (its TypedRequestProcessor argument).</summary>
        private Type FindProcessor(Type requestType)
        {
            var types = _requestProcessorsFactory?.GetRequestProcessorTypes() ?? (IReadOnlyList<Type>)new Type[0];
            foreach (var type in types)
            {
                if (type.IsAbstract || !typeof(ITypedRequestProcessor).IsAssignableFrom(type))
                    continue;
                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(TypedRequestProcessor<>)
                        && baseType.GetGenericArguments()[0] == requestType)
                        return type;
            }
            return null;
        }

        /// <summary>A new processor for one request, its constructor arguments from the host's services.</summary>
        private static object CreateProcessor(Type processorType)
        {
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            var constructor = processorType.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => !c.IsPrivate)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters().Select(p => services?.GetService(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }

        private User Authenticate(AuthInfo authInfo)
        {
            if (authInfo == null || _authorizator == null)
                return null;
            // The config's super user (the gateway and peer servers sign in so) is a user without a group, as 036's gateway makes it.
            return _authorizator.TryGetAuthenticatedUser(authInfo)
                ?? (_authorizator.AuthenticateSuperUser(authInfo) ? new User { Name = authInfo.UserName, PassHash = authInfo.Password } : null);
        }

        /// <summary>As the server's licence check: a licence read from a key has its id.</summary>
        private static bool IsLicensed()
        {
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            if (services == null || !services.IsRegistered(typeof(ILicenseParametersReader)))
                return false;
            var licence = services.GetService<ILicenseParametersReader>();
            return licence.LicenseParameters != null && licence.LicenseInformation != null
                && !string.IsNullOrEmpty(licence.LicenseInformation.LicenseId);
        }
    }
}
