/*
 * Wraps a remote bot service's HTTP API behind the messenger-bot interfaces. Each public method
 * builds a URL from the provider's base URL plus a versioned path, sends it through the injected
 * request sender with an optional credential and body object, and turns the reply into an
 * OperationResult. A null response becomes ResultStatus.Error with no report. Otherwise the HTTP
 * status code goes through the status mapper, and any non-Success status is handed to
 * ReportRequestError. The read methods also deserialize the body through ReadResponseBody, but
 * only on 200 OK. The only state is the three readonly collaborators set in the constructor, and
 * no method depends on another having run first.
 */
using Gardalor.MessengerBotIntegration;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.MessengerBotIntegration.Responses;
using Gardalor.MessengerBotIntegrationDTO;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Gardalor.Config;

namespace SmartAssistantHandlers
{
    #pragma warning disable

    /// <summary>
    /// One class serves three interfaces, so every bot-service call, whether account, system,
    /// licence, email or confirmation code, goes through the same sender, mapper and
    /// error-reporting path.
    /// </summary>
    internal sealed class BotServiceClient : MessengerBotCommon.IMessengerBotApi,
        EventAttachments.IBotComponent, MessengerBotCommon.ISystemBotApi
    {
        /// <summary>
        /// Supplies the base URL that every path is appended to without a separator, so the base is
        /// expected to end with a slash.
        /// </summary>
        readonly MessengerBotCommon.BotUrlProvider urlProvider;
        /// <summary>
        /// Takes the URL, the HTTP verb, an optional credential and an optional body object, and
        /// returns an HttpWebResponse or null.
        /// </summary>
        readonly IHttpRequestSender requestSender;
        /// <summary>
        /// Turns an HTTP status code into the ResultStatus that callers see and that decides
        /// whether an error is reported.
        /// </summary>
        readonly IStatusMapper statusMapper;

        public BotServiceClient(MessengerBotCommon.BotUrlProvider urlProvider, IHttpRequestSender requestSender, IStatusMapper statusMapper)
        {
            this.urlProvider = urlProvider; this.requestSender = requestSender; this.statusMapper = statusMapper;
        }
        /// <summary>
        /// The credential travels as the request body, not in the credential slot, and the code
        /// goes in the query string: code 1234 gives base +
        /// "api/v1/accounts/password?confirmationCode=1234".
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> ChangePassword(AccountCredential credential, int confirmationCode)
        {
            var url = urlProvider.GetBaseUrl() + $"api/v1/accounts/password?confirmationCode={confirmationCode}";
            var method = "PUT";
            var response = await requestSender.SendHttpRequest(url, method, null, credential);
            // The null check sits inside the using block; C# skips Dispose for a null resource, so
            // a missing response does not throw here.
            using (response)
            {
                // A null response returns Error directly and bypasses ReportRequestError, so
                // nothing is logged for that case.
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The credential goes in the credential slot and the user object is posted as the body to
        /// the system's users collection.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> AddUserToSystem(AccountCredential credential, Guid systemId, BotUser user)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}/users";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, credential, user);

            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The read uses the v2 users path, while adding, updating and removing users use v1 paths.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult2<IEnumerable<BotUser>>> GetSystemUsers(AccountCredential credential,
            Guid systemId)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v2/systems/{systemId}/users";

            var method = "GET";
            var response = await requestSender.SendHttpRequest(url, method, credential, null);
            using (response)
            {
                IEnumerable<BotUser> users;
                ResultStatus status;
                if (response == null)
                    return new MessengerBotCommon.OperationResult2<IEnumerable<BotUser>>
                        (ResultStatus.Error, null);
                // Only exactly 200 is parsed. Any other code, including other success codes,
                // yields an empty list, so the user list is null only when no response arrived.
                if (response.StatusCode == HttpStatusCode.OK)
                    users = await ReadResponseBody
                        <IEnumerable<BotUser>>(response);
                else users = new List<BotUser>();
                // The status is mapped after the body has been read, so a parse failure would
                // surface before any error report.
                status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult2
                    <IEnumerable<BotUser>>(status, users);
            }
        }

        /// <summary>
        /// The user's Token forms the last path segment and the whole user is also sent as the
        /// body; a null user throws before any request is made.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> UpdateSystemUser(AccountCredential credential, Guid systemId, BotUser user)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}/users/{user.Token}";
            var method = "PUT";
            var response = await requestSender.SendHttpRequest(url, method, credential, user);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// Only the token identifies the user to remove, and no body is sent.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> RemoveSystemUser(AccountCredential credential, Guid systemId, Guid userToken)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}/users/{userToken}";
            var method = "DELETE";
            var response = await requestSender.SendHttpRequest(url, method, credential, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// This is the v2 account endpoint, called without a credential; the new account's
        /// credential is the posted body.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> CreateAccount(AccountCredential credential)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v2/accounts";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, null, credential);

            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }

        /// <summary>
        /// The system id in the path is the whole request, with no body; DeleteSystem uses the same
        /// URL with DELETE.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> CreateSystem(AccountCredential credential, Guid systemId)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, credential, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The v1 form ends with a trailing slash: account "abc" gives base +
        /// "api/v1/accounts/abc/". UpdateAccountLicence PUTs to this same URL.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult2<BotServiceLicenceParameters>>
            GetAccountLicence(AccountCredential credential, string accountId)
        {
            var url = $"{urlProvider.GetBaseUrl()}" + "api/v1/accounts/" + $"{accountId}" + "/";
            return await SendLicenceRequest(url, credential);
        }
        /// <summary>
        /// The v2 form appends the licence id as a further segment with no trailing slash, for
        /// example base + "api/v2/accounts/abc/" followed by the Guid.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult2<BotServiceLicenceParameters>>
           GetAccountLicence(AccountCredential credential, string accountId, Guid licenceId)
        {
            var url = $"{urlProvider.GetBaseUrl()}api/v2/accounts/{accountId}/{licenceId}";
            return await SendLicenceRequest(url, credential);
        }

        /// <summary>
        /// Shared by both GetAccountLicence overloads. It reports a failing status before checking
        /// for 200, and any non-200 reply returns null parameters rather than an empty object.
        /// </summary>
        async Task<MessengerBotCommon.OperationResult2
            <BotServiceLicenceParameters>> SendLicenceRequest(string url, AccountCredential credential)
        {
            var method = "GET";
            var response = await requestSender.SendHttpRequest(url, method, credential, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult2
                        <BotServiceLicenceParameters>(ResultStatus.Error, null);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                if (response.StatusCode != HttpStatusCode.OK)
                    return new MessengerBotCommon.OperationResult2
                        <BotServiceLicenceParameters>(status, null);

                var parameters = await
                    ReadResponseBody<BotServiceLicenceParameters>(response);
                return new MessengerBotCommon.OperationResult2
                    <BotServiceLicenceParameters>(status, parameters);
            }
        }
        /// <summary>
        /// Sends the licence parameters as the PUT body to the same v1 account URL that the first
        /// GetAccountLicence reads.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> UpdateAccountLicence(AccountCredential credential, string accountId,
            BotServiceLicenceParameters parameters)
        {
            var url = $"{urlProvider.GetBaseUrl()}" + "api/v1/accounts/" + $"{accountId}" + "/";
            var method = "PUT";
            var response = await requestSender.SendHttpRequest(url, method, credential, parameters);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        public async Task<MessengerBotCommon.OperationResult> DeleteSystem(AccountCredential credential, Guid systemId)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}";
            var method = "DELETE";
            var response = await requestSender.SendHttpRequest(url, method, credential, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The email parameters are the POST body; only the mapped status comes back, not any
        /// response content.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> SendEmail(
            AccountCredential credential, EmailParameters email)
        {
            var url = $"{urlProvider.GetBaseUrl()}" + "api/v1/sendemail";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, credential, email);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// Sent with no credential and no body. The resource name becomes a path segment, and the
        /// enum is formatted by its ToString, so resource "accounts" gives base +
        /// "api/v2/accounts/confirmationcode/create?type=" followed by the member name.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> CreateConfirmationCode(string resourceName,
            ConfirmationCodeType codeType)
        {
            var url = $"{urlProvider.GetBaseUrl()}" + $"api/v2/{resourceName}" +
                $"/confirmationcode/create?type={codeType}";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, null, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The code is checked by the status alone: the code sits in the path, and no body is read
        /// from the reply.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> ValidateConfirmationCode(string resourceName,
            int code)
        {
            var url = $"{urlProvider.GetBaseUrl()}" + $"api/v2/{resourceName}" +
                $"/confirmationcode/{code}/validate";
            var method = "GET";
            var response = await requestSender.SendHttpRequest(url, method, null, null);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }
        /// <summary>
        /// The user's Token selects the path, and the full user object is also posted as the body.
        /// </summary>
        public async Task<MessengerBotCommon.OperationResult> SendUserInvite(AccountCredential credential, Guid systemId,
            BotUser user)
        {
            var url = $"{urlProvider.GetBaseUrl()}" +
                $"api/v1/systems/{systemId}/users/{user.Token}/sendinvite";
            var method = "POST";
            var response = await requestSender.SendHttpRequest(url, method, credential, user);
            using (response)
            {
                if (response == null)
                    return new MessengerBotCommon.OperationResult
                        (ResultStatus.Error);
                var status = statusMapper.MapStatus(response.StatusCode);
                ReportRequestError(status, url, method);
                return new MessengerBotCommon.OperationResult(status);
            }
        }

        /// <summary>
        /// Only ResultStatus.Success stays silent; every other mapped status produces a message
        /// carrying the URL, the verb and the status.
        /// </summary>
        void ReportRequestError(ResultStatus status, string url, string method)
        {
            if (status == ResultStatus.Success)
                return;
            MessengerBotCommon.ErrorReporter.ReportError("Error occurred while send request to bot service. " +
                $"Request Url: {url}, method: {method}, " +
                $"errorStatus: {status}");
        }

        /// <summary>
        /// The caller's using block owns the response; this method disposes only the body stream it
        /// opens.
        /// </summary>
        static async Task<T> ReadResponseBody<T>
            (HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                // A body without a declared length is read to the end of the stream. Otherwise
                // the buffer is sized from the Content-Length header.
                if (response.ContentLength < 0)
                {
                    using (var memory = new MemoryStream())
                    {
                        // The whole stream is buffered in memory and decoded as UTF-8, whatever
                        // charset the response declares.
                        await stream.CopyToAsync(memory);
                        return MessengerBotCommon.JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(memory.ToArray()));
                    }
                }
                // ContentLength is a long, and the array is sized from it directly, so a length of
                // 0 skips the loop and an empty string reaches the deserializer.
                var buffer = new byte[response.ContentLength];
                // ReadAsync may return fewer bytes than requested, so the loop keeps reading until
                // the offset reaches the declared length. With a length of 10 and reads of 6 then
                // 4, the offset goes 0, 6, 10 and the loop ends.
                for (int offset = 0; offset != response.ContentLength;)
                {
                    var start = offset;
                    int read = await stream.ReadAsync(buffer, offset, buffer.Length - offset);
                    // A read of 0 means the stream ended early. The loop then stops, and the
                    // unfilled tail of the buffer stays zero bytes, which are still decoded below.
                    if (read == 0)
                        break;
                    offset = start + read;
                }

                // The whole buffer is decoded as UTF-8, including any zero bytes left by an early
                // end of stream, before deserialization into T.
                return MessengerBotCommon.JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(buffer));
            }
        }
    }
}
