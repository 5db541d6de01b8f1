extern alias a010;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using AppServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.PluginHosting;
using Newtonsoft.Json;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Registers the plug-ins' /api processor ahead of the config storage's (010), which it hands
    /// every path of the server's own routes to.
    /// </summary>
    public class PluginRestModule : HostModule
    {
        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext context)
        {
            registrator.RegisterRequestProcessor<PluginRestHandlers>();
        }
    }

    /// <summary>
    /// The /api HTTP processor of the REST handlers the plug-ins register (PluginRegistry.RequestHandlers):
    /// a path one of the server's own /api routes resolves goes to the server's /api processor; else each
    /// plug-in handler is asked in turn and the first that takes the path answers with its JSON, then 055's routers
    /// (ClientApiRequestProcessor), then the server's /api processor. Sign-in
    /// and licence as the server's /api route. The handlers come in three shapes, each in its plug-in's own
    /// contract: TryMatch(path, out response).Execute() (064), TryGetResource(path, out resource) with
    /// SetRequest(IRequestParameters, RestUser) and one method per verb and resource (017), and the same
    /// with SetRequest(RequestContext, RestClientInfo) and Get/Post/Put/Delete (006).
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "api", NeedAuth = true, RequestProcessorType = typeof(PluginRestHandlers))]
    public class PluginRestHandlers : IHttpRequestProcessor
    {
        private static readonly Dictionary<string, string[]> FaceResourceMethods = new Dictionary<string, string[]>
        {
            { "GET", new[] { "GetFaces", "GetFace", "GetGroups", "GetGroup", "GetModulesConfigurations" } },
            { "POST", new[] { "AddFace", "CreateGroup" } },
            { "PUT", new[] { "UpdateFace", "UpdateGroup" } },
            { "DELETE", new[] { "DeleteFace", "DeleteGroup" } },
        };

        private readonly PluginRegistry _registry;
        private readonly a010::AppEnvironment.ConfigRequestContext _serverRoutes;

        public PluginRestHandlers(PluginRegistry registry, a010::AppEnvironment.ConfigRequestContext serverRoutes)
        {
            _registry = registry;
            _serverRoutes = serverRoutes;
        }

        public void ProcessHttpRequest(string method, Uri url, NameValueCollection headers, Stream body,
            IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, Stream output, AuthInfo authInfo, User user)
        {
            var path = url.AbsolutePath;
            if (!IsServerRoute(path) && _registry != null)
            {
                var parameters = new Dictionary<string, string>();
                foreach (var pair in url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2)))
                    parameters[Uri.UnescapeDataString(pair[0].Replace('+', ' '))] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : string.Empty;
                var text = new StreamReader(body, Encoding.UTF8).ReadToEnd();
                foreach (var handler in _registry.RequestHandlers)
                {
                    object result;
                    try
                    {
                        if (!TryAnswer(handler, method.ToUpperInvariant(), path, parameters, text, user?.Name ?? authInfo?.UserName, out result))
                            continue;
                    }
                    catch (Exception exception)
                    {
                        var error = exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
                        Answer(output, StatusOf(error), new { Message = error.Message });
                        return;
                    }
                    Answer(output, 200, result);
                    return;
                }
            }
            var clientApi = IsServerRoute(path) ? null : CreateClientApiProcessor();
            if (clientApi != null && clientApi.Takes(path))
            {
                clientApi.ProcessHttpRequest(method, url, headers, body, localEndPoint, remoteEndPoint, output, authInfo, user);
                return;
            }
            var server = CreateServerProcessor();
            if (server == null)
            {
                Answer(output, 404, new { Message = "Unknown request: " + path });
                return;
            }
            server.ProcessHttpRequest(method, url, headers, body, localEndPoint, remoteEndPoint, output, authInfo, user);
        }

        /// <summary>Asks one plug-in handler for the path; true with the answer (null for none) when it takes it.</summary>
        public static bool TryAnswer(object handler, string method, string path, IDictionary<string, string> parameters, string body, string userName, out object result)
        {
            result = null;
            var match = handler.GetType().GetMethod("TryMatch") ?? handler.GetType().GetMethod("TryGetResource");
            if (match == null)
                return false;
            var arguments = new object[] { path, null };
            if (!(bool)match.Invoke(handler, arguments) || arguments[1] == null)
                return false;
            var resource = arguments[1];
            var execute = resource.GetType().GetMethod("Execute", Type.EmptyTypes);
            if (execute != null)
            {
                if (method != "GET")
                    throw new Gardalor.Rest.Exceptions.RestNotFoundException(method + " is not supported here");
                result = execute.Invoke(resource, null);
                return true;
            }
            var setRequest = resource.GetType().GetMethod("SetRequest");
            var contract = setRequest.GetParameters().Select(p => p.ParameterType).ToArray();
            var types = contract[0].Assembly;
            // The server holds no per-module rights of a user: the request comes with none and no edit right.
            var rights = Activator.CreateInstance(types.GetTypes().First(t => t.Name == (contract[1].Name == "RestUser" ? "FacesModuleAccess" : "UserInfo")),
                new List<Guid>(), false);
            var query = contract[0].IsInterface
                ? Activator.CreateInstance(types.GetTypes().First(t => !t.IsInterface && contract[0].IsAssignableFrom(t)), parameters)
                : Activator.CreateInstance(contract[0], parameters);
            setRequest.Invoke(resource, new[] { query, Activator.CreateInstance(contract[1], userName, rights) });
            MethodInfo verb;
            if (contract[1].Name == "RestUser")
            {
                string[] names;
                if (!FaceResourceMethods.TryGetValue(method, out names))
                    throw new Gardalor.Rest.Exceptions.RestNotFoundException(method + " is not supported here");
                var offered = names.Select(n => resource.GetType().GetMethod(n)).ToList();
                verb = offered.FirstOrDefault(m => m.DeclaringType != m.GetBaseDefinition().DeclaringType) ?? offered[0];
            }
            else
            {
                verb = resource.GetType().GetMethod(method.Substring(0, 1) + method.Substring(1).ToLowerInvariant());
                if (verb == null)
                    throw new Gardalor.Rest.Exceptions.RestNotFoundException(method + " is not supported here");
            }
            result = verb.Invoke(resource, verb.GetParameters().Length == 1 ? new object[] { body } : null);
            return true;
        }

        private bool IsServerRoute(string path)
        {
            if (_serverRoutes == null)
                return false;
            foreach (var matcher in _serverRoutes.Matchers)
            {
                a010::AccessRules.RestRequestHandler handler;
                if (matcher != null && matcher.TryResolve(path, out handler) && handler != null)
                    return true;
            }
            return false;
        }

        /// <summary>The server's own /api processor (the next one registered under "api"), made as the network server makes processors.</summary>
        private IHttpRequestProcessor CreateServerProcessor()
        {
            var host = ServiceHostFactory.GetInstance();
            var type = host?.GetRequestProcessors()?.GetRequestProcessorTypes().FirstOrDefault(t => t != typeof(PluginRestHandlers)
                && string.Equals(t.GetCustomAttribute<RawRequestProcessorRegInfoAttribute>()?.RequestName, "api", StringComparison.OrdinalIgnoreCase));
            if (type == null)
                return null;
            var services = host.GetServiceProvider();
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => !c.IsPrivate).OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => services?.GetService(p.ParameterType)).ToArray()) as IHttpRequestProcessor;
        }

        /// <summary>055's /api resources (channels, config description), from the routers the modules registered.</summary>
        private static global::RequestProcessors.ClientApiRequestProcessor CreateClientApiProcessor()
        {
            var host = ServiceHostFactory.GetInstance();
            var services = host?.GetServiceProvider();
            return services == null || !services.IsRegistered(typeof(Gardalor.ConfigProviding.ISingleServerConfigReader)) ? null
                : new global::RequestProcessors.ClientApiRequestProcessor(global::RequestProcessors.ClientApiRequestProcessor.CreateRegistry(host),
                    services.GetService<Gardalor.ConfigProviding.ISingleServerConfigReader>(), services.IsRegistered(typeof(IAuthorizator)) ? services.GetService<IAuthorizator>() : null);
        }

        private static int StatusOf(Exception error)
        {
            switch (error.GetType().Name)
            {
                case "RestForbiddenException": return 403;
                case "RestNotFoundException": return 404;
                case "RestParsingException": return 400;
                default: return 500;
            }
        }

        private static void Answer(Stream output, int status, object result)
        {
            var data = Encoding.UTF8.GetBytes(result == null ? string.Empty : JsonConvert.SerializeObject(result, Formatting.Indented));
            var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status +
                "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
            output.Write(head, 0, head.Length);
            output.Write(data, 0, data.Length);
        }
    }
}
