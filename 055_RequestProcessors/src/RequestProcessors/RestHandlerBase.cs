/*
 * Shared base for REST handlers, covering response setup, routing, HTTP method dispatch, JSON
 * output and the mapping of exceptions to error responses. ResolveResource picks a handler from
 * the registry, HandleHttpMethod calls the Execute variant that matches the request method, and
 * WriteJsonResponse serializes the result. When a step throws, HandleException sets the status
 * code and returns a RestErrorDescription for the same writer. Logging goes through the logger
 * given at construction, at info level when verbose and at debug level otherwise.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Rest.Exceptions;
using Logging;
using Newtonsoft.Json;
using ServerCore;

namespace RequestProcessors
{
    public abstract partial class RestHandlerBase : RequestProcessorBase
    {
        private readonly Logger logger;
        private readonly bool isVerbose;

        /// <summary>
        /// Handlers built this way are not verbose, so LogMessage writes at debug level.
        /// </summary>
        protected RestHandlerBase(Logger logger)
        {
            this.logger = logger;
            isVerbose = false;
        }

        protected RestHandlerBase(Logger logger, bool isVerbose)
        {
            this.logger = logger;
            this.isVerbose = isVerbose;
        }

        /// <summary>
        /// Headers and response mode are set before CompleteConstruction runs, so they are in place
        /// for any work that follows it; the CORS headers allow any origin, method and header.
        /// </summary>
        protected override void AfterConstruct()
        {
            Response.AddHeader("Access-Control-Allow-Origin", "*");
            Response.AddHeader("Access-Control-Allow-Methods", "*");
            Response.AddHeader("Access-Control-Allow-Headers", "*");
            Response.SendChunked = true;
            Response.KeepAlive = false;
            Response.ContentType = "application/json";
            Response.ContentEncoding = Encoding.UTF8;
            CompleteConstruction();
        }

        protected object HandleHttpMethod(RequestProcessors.RestHandlerBase handler)
        {
            object result;
            // The method name is lowercased, so GET and get dispatch alike.
            string method = Request.HttpMethod.ToLowerInvariant();
            switch (method)
            {
                case "get":
                    result = handler.Execute();
                    break;
                case "post":
                    // Request bodies for POST and PUT are read whole as UTF-8 text and passed to
                    // the handler unparsed.
                    using (var reader = new StreamReader(Request.InputStream, Encoding.UTF8))
                    {
                        string body = reader.ReadToEnd();
                        result = handler.ExecutePost(body);
                    }
                    break;
                case "put":
                    using (var reader = new StreamReader(Request.InputStream, Encoding.UTF8))
                    {
                        string body = reader.ReadToEnd();
                        result = handler.ExecutePut(body);
                    }
                    break;
                case "delete":
                    // DELETE produces no result, so an empty string is serialized as the response.
                    handler.ExecuteDelete();
                    result = string.Empty;
                    break;
                default:
                    // Methods such as PATCH or OPTIONS end here with RestNotFoundException and
                    // become a 404 in HandleException.
                    throw new RestNotFoundException();
            }
            return result;
        }

        protected void WriteJsonResponse(object response)
        {
            LogMessage("Generating response (" + Request.RawUrl + " | " + Request.HttpMethod + ")");
            // The request input stream is closed before the response body is written.
            Request.InputStream.Close();
            Response.ContentEncoding = Encoding.UTF8;
            // The body is serialized in one piece, and ContentLength64 is set from its UTF-8 byte
            // count.
            string json = JsonConvert.SerializeObject(response);
            byte[] data = Encoding.UTF8.GetBytes(json);
            Response.ContentLength64 = data.Length;
            Response.OutputStream.Write(data, 0, data.Length);
            LogMessage("Finish (" + Request.RawUrl + " | " + Request.HttpMethod + ")");
        }

        /// <summary>
        /// Sets the status code on the response as a side effect; the returned object only carries
        /// the message for serialization.
        /// </summary>
        protected RestErrorDescription CreateErrorResponse(HttpStatusCode statusCode, string message, Exception exception, bool writeToLog = true)
        {
            Response.StatusCode = (int)statusCode;
            var errorDescription = new RestErrorDescription(message);
            if (writeToLog)
            {
                logger.LogError(exception, message);
            }
            return errorDescription;
        }

        protected RequestProcessors.RestHandlerBase ResolveResource(RestRouterRegistry registry, string path)
        {
            // Routers are tried in registry order and the first one that accepts the path wins; if
            // none accepts it, the request ends as a 404.
            foreach (IRestMessageUriRouter router in registry.GetRouters())
            {
                if (router.TryResolveRoute(path, out RequestProcessors.RestHandlerBase handler))
                {
                    return handler;
                }
            }
            throw new RestNotFoundException("ClientApi resource path was not resolved");
        }

        protected object HandleException(Exception exception)
        {
            // Exceptions map to status codes: not found gives 404, forbidden and edition-forbidden
            // give 403, and parsing, unknown and any other exception give 400.
            if (exception is RestNotFoundException)
            {
                string message = "Resource is not found (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
                // Misses on /api/v1/connection are still answered with 404 but are not logged.
                bool writeToLog = Request.RawUrl != "/api/v1/connection";
                return CreateErrorResponse(HttpStatusCode.NotFound, message, exception, writeToLog);
            }
            if (exception is RestForbiddenException)
            {
                string message = "Resource is forbidden for user " + User.UserName + " (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
                return CreateErrorResponse(HttpStatusCode.Forbidden, message, exception, true);
            }
            if (exception is RestParsingException)
            {
                string message = "Rest parsing exception: " + exception.Message + " (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
                return CreateErrorResponse(HttpStatusCode.BadRequest, message, exception, true);
            }
            if (exception is RestUnknownException)
            {
                string message = "Rest unknown exception: " + exception.Message + " (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
                return CreateErrorResponse(HttpStatusCode.BadRequest, message, exception, true);
            }
            if (exception is RestApiConfigureForbiddenException)
            {
                string message = "Rest api is forbidden for current system edition " + exception.Message + " (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
                return CreateErrorResponse(HttpStatusCode.Forbidden, message, exception, true);
            }
            string defaultMessage = "Exception occured (" + Request.RawUrl + " | " + Request.HttpMethod + ")";
            return CreateErrorResponse(HttpStatusCode.BadRequest, defaultMessage, exception, true);
        }

        private void LogMessage(string message)
        {
            // Verbose handlers log at info level and return early; the others log at debug level.
            if (isVerbose)
            {
                logger.LogInfo(message);
                return;
            }
            logger.LogDebug(message);
        }
    }
}
