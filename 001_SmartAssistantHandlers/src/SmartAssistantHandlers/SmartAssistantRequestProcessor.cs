/*
 * Runs a typed request pipeline. RequestHandlerBase validates the request's Parameters JSON
 * against a schema generated from TRequest, deserializes it and calls the subclass's HandleAsync.
 * It then serializes the result into a ServerResponse tagged with the request id and sends it to
 * the client. A schema mismatch sends a BadRequest payload. Any exception sends an
 * InternalServerError payload and is then rethrown. ParameterlessRequestHandler routes HandleAsync
 * to a new abstract InitializeAsync that returns the response.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

namespace SmartAssistantHandlers
{
    abstract class RequestHandlerBase<TRequest, TResponse> : SmartAssistantRequestProcessorBase
    {
        private readonly ISmartAssistantClient _client;

        protected RequestHandlerBase(
            ISmartAssistantClient client,
            SmartAssistantRequest request) : base(request)
        {
            _client = client;
        }

        public override async Task InitializeAsync()
        {
            TResponse responseObject;
            try
            {
                // The schema is generated anew on every request.
                var schema = new JsonSchemaGenerator().Generate(typeof(TRequest));
                // Parse throws when Parameters is not a JSON object, and the catch below turns
                // that into a 500.
                var jRequest = JObject.Parse(GetSmartAssistantRequest().Parameters.ToString());
                if (!jRequest.IsValid(schema))
                {
                    var error = new JsonSchemaException($"request json is not valid: expected request type: {typeof(TRequest)}");

                    var dataObject = HandleServerError(GetSmartAssistantRequest(), HttpStatusCode.BadRequest, error);
                    await _client.HandleResponse(dataObject);
                    // No exception follows a validation failure; only the BadRequest response is
                    // sent.
                    return;
                }

                var data = jRequest.ToObject<TRequest>();
                responseObject = await HandleAsync(data);
            }
            catch (Exception e)
            {
                var response = HandleServerError(GetSmartAssistantRequest(), HttpStatusCode.InternalServerError, e);
                await _client.HandleResponse(response);
                // The client already holds the error response, and the rethrow lets the caller see
                // the failure too.
                throw;
            }

            // This step is outside the try, so a serialization failure propagates without an error
            // response to the client.
            var serializedObj = JsonConvert.SerializeObject(responseObject);

            var result = new ServerResponse
            {
                RequestId = GetSmartAssistantRequest().RequestId,
                ResponsePayload = serializedObj
            };
            await _client.HandleResponse(result);
        }

        protected abstract Task<TResponse> HandleAsync(TRequest data);

        private ServerResponse HandleServerError(SmartAssistantRequest request, HttpStatusCode code, Exception e)
        {
            var payload = new PayloadWrapper
            {
                Code = code,
                ErrorMessage = e.Message
            };

            var serializedPayload = JsonConvert.SerializeObject(payload);

            return new ServerResponse
            {
                RequestId = request.RequestId,
                ResponsePayload = serializedPayload
            };
        }
    }

    abstract class ParameterlessRequestHandler<TResponse>
        : RequestHandlerBase<EmptyRequestParameters, TResponse>
    {
        protected ParameterlessRequestHandler(
            ISmartAssistantClient client,
            SmartAssistantRequest request)
            : base(client, request)
        {
        }

        /// <summary>
        /// Inside this class, InitializeAsync resolves to the hiding declaration below. Calls
        /// through the base type still reach the pipeline above.
        /// </summary>
        protected override Task<TResponse> HandleAsync(EmptyRequestParameters data)
            => InitializeAsync();

        protected new abstract Task<TResponse> InitializeAsync();
    }
}
