using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using AccessRules;
using AppEnvironment;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Rest.Exceptions;
using Newtonsoft.Json;

namespace AccessRules
{
    /// <summary>Finds the handler of a REST path, if the path is one it knows.</summary>
    public interface IRouteMatcher
    {
        bool TryResolve(string path, out RestRequestHandler handler);
    }

    /// <summary>
    /// One REST route handler: gets the caller (SetIdentity) and the request (SetPatch), then
    /// builds the object that is written back as JSON.
    /// </summary>
    public abstract class RestRequestHandler
    {
        private EventUtilities.UserIdentity _identity;
        private EventUtilities.ConfigPatch _patch;

        public void SetIdentity(EventUtilities.UserIdentity identity) => _identity = identity;

        public void SetPatch(EventUtilities.ConfigPatch patch) => _patch = patch;

        public EventUtilities.ConfigPatch GetPatch() => _patch;

        /// <summary>The caller, seen against the config of the request.</summary>
        public EventUtilities.UserIdentity GetRequestIdentity()
        {
            if (_identity != null && _identity.Config == null && _patch != null)
                _identity.Config = _patch.Config;
            return _identity;
        }

        public abstract object GetResponse();
    }
}

namespace AppEnvironment
{
    /// <summary>The route matchers of the /api REST requests.</summary>
    public class ConfigRequestContext
    {
        private readonly List<IRouteMatcher> _matchers = new List<IRouteMatcher>();

        public ConfigRequestContext()
        {
        }

        public ConfigRequestContext(IEnumerable<IRouteMatcher> matchers)
        {
            _matchers.AddRange(matchers);
        }

        public void AddEntryPoint(IRouteMatcher matcher) => _matchers.Add(matcher);

        public IEnumerable<IRouteMatcher> Matchers => _matchers;
    }
}

namespace EventUtilities
{
    /// <summary>Who sent a REST request.</summary>
    public class UserIdentity
    {
        public UserIdentity(AuthInfo authInfo)
        {
            AuthInfo = authInfo;
        }

        public AuthInfo AuthInfo { get; }

        public CommonConfig Config { get; set; }

        public RequestUser GetUser()
        {
            if (Config == null)
                throw new RestForbiddenException();
            if (Config.CheckSuperUser(AuthInfo))
                return new RequestUser(null, Config, true);
            var user = Config.GetAuthorizedUser(AuthInfo);
            if (user == null)
                throw new RestForbiddenException();
            return new RequestUser(user, Config, false);
        }
    }

    /// <summary>The user of a request and what the config lets them see.</summary>
    public class RequestUser
    {
        private readonly CommonConfig _config;
        private readonly bool _isSuperUser;

        public RequestUser(User user, CommonConfig config, bool isSuperUser)
        {
            User = user;
            _config = config;
            _isSuperUser = isSuperUser;
        }

        public User User { get; }

        /// <summary>The channels whose live video the user may watch (all for the super user).</summary>
        public List<Guid> GetAvailableChannelIds()
        {
            var channels = _config.ChannelsConfig.SecChannels.Select(c => c.Id);
            return _isSuperUser ? channels.ToList() : channels.Where(id => _config.IsGrantedRtForUser(User, id)).ToList();
        }
    }

    /// <summary>The body of a REST request and the config it applies to.</summary>
    public class ConfigPatch
    {
        public ConfigPatch(string body, CommonConfig config)
        {
            Body = body;
            Config = config;
        }

        public string Body { get; }

        public CommonConfig Config { get; }
    }

    public class ConfigPatchBuilder
    {
        public ConfigPatch Build(string body, CommonConfig config) => new ConfigPatch(body, config);
    }

    /// <summary>
    /// Raw HTTP processor for the JSON REST routes: the answer object is written as JSON; REST
    /// errors become their HTTP status with a RestErrorDescription body.
    /// </summary>
    public abstract class RestProcessorBase : DateTimeParser
    {
        protected RestProcessorBase()
            : this(ErrorLog.GetLogger("Rest"), true)
        {
        }

        protected RestProcessorBase(Logger logger, bool indent = true)
        {
            Logger = logger;
            Indent = indent;
        }

        protected Logger Logger { get; }

        protected bool Indent { get; }

        /// <summary>The certificate proxied requests are sent with (none here).</summary>
        protected System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate => null;

        protected RestRequestHandler ResolveHandler(ConfigRequestContext context, string path)
        {
            foreach (var matcher in context.Matchers)
            {
                RestRequestHandler handler;
                if (matcher.TryResolve(path, out handler) && handler != null)
                    return handler;
            }
            throw new RestNotFoundException();
        }

        protected string ReadRequestBody()
        {
            using (var reader = new StreamReader(GetRequest().InputStream, GetRequest().ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        protected object ExecuteHandler(RestRequestHandler handler) => handler.GetResponse();

        public object SetException(HttpStatusCode status, string message, Exception exception, bool log)
        {
            if (log)
                Logger.Error(exception, message);
            GetResponse().StatusCode = status;
            return new RestErrorDescription(message);
        }

        protected object CreateErrorResponse(HttpStatusCode status, string message, Exception exception, bool log) => SetException(status, message, exception, log);

        /// <summary>403, 404 and 400 for the REST exceptions, 500 for anything else.</summary>
        public object SetUnknownException(Exception exception)
        {
            if (exception is RestForbiddenException || exception is RestApiConfigureForbiddenException)
                return SetException(HttpStatusCode.Forbidden, exception.Message, exception, false);
            if (exception is RestNotFoundException)
                return SetException(HttpStatusCode.NotFound, exception.Message, exception, false);
            if (exception is RestParsingException)
                return SetException(HttpStatusCode.BadRequest, exception.Message, exception, false);
            return SetException(HttpStatusCode.InternalServerError, exception.Message, exception, true);
        }

        protected object CreateExceptionResponse(Exception exception) => SetUnknownException(exception);

        public void SendResult(object result)
        {
            var json = result == null ? string.Empty : JsonConvert.SerializeObject(result, Indent ? Formatting.Indented : Formatting.None);
            GetResponse().ContentType = "application/json; charset=utf-8";
            var bytes = Encoding.UTF8.GetBytes(json);
            GetResponse().OutputStream.Write(bytes, 0, bytes.Length);
        }

        protected void SendResponse(object result) => SendResult(result);
    }
}
