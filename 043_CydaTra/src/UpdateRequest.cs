/*
 * Sends an update to the server as a fire-and-forget asynchronous POST. Start builds the data URL,
 * with escaped login, password, session and user type, and begins opening the request stream. The
 * callback writes the query parameter string as the body and begins the response. The final
 * callback only closes the response. Errors in either callback are logged and not passed back to
 * the caller.
 */
using System;
using System.IO;
using System.Net;
using CydaTra.Utils;

namespace CydaTra
{
    public class UpdateRequest
    {
        /// <summary>
        /// Carries the request and its body from Start to the stream callback.
        /// </summary>
        private class RequestState
        {
            public string QueryParamsString;
            public WebRequest Request;
        }

        public void Start(string serverUri, string username, string password, Guid sessionId, string queryParamsString, string userType)
        {
            // An address without a scheme gets an http prefix, so new Uri accepts it.
            if (!serverUri.StartsWith("http"))
            {
                serverUri = "http://" + serverUri;
            }
            // Null credentials and user type become empty strings before escaping; the session
            // Guid is formatted as is.
            string uriString =
                string.Format(
                    "{0}/data?login={1}&password={2}&update=1&session={3}&usertype={4}",
                    serverUri, Uri.EscapeDataString(username ?? string.Empty),
                    Uri.EscapeDataString(password ?? string.Empty), sessionId,
                    Uri.EscapeDataString(userType ?? string.Empty));
            Uri serverPreviewUri = new Uri(uriString);
            HttpWebRequest request = (HttpWebRequest) WebRequestFactory.Create(serverPreviewUri);

            request.Method = "POST";

            RequestState state = new RequestState { Request = request, QueryParamsString = queryParamsString };
            // Start returns straight away; no result or error ever reaches the caller.
            request.BeginGetRequestStream(OngetUpdateRequestStream, state);
        }

        private static void OngetUpdateRequestStream(IAsyncResult result)
        {
            try
            {
                var state = result.AsyncState as RequestState;
                if (state == null) return;
                WebRequest request = state.Request;
                // EndGetRequestStream throws here if opening the connection failed; the catch
                // below logs it.
                var postStream = request.EndGetRequestStream(result);
                var requestWriter = new StreamWriter(postStream);
                requestWriter.Write(state.QueryParamsString);
                requestWriter.Flush();
                // The stream must be closed before BeginGetResponse, or the request body is not
                // completed.
                requestWriter.Close();
                request.BeginGetResponse(UpdateResponseReady, request);
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        /// <summary>
        /// The response body is not read; the response is closed at once so the connection is
        /// freed.
        /// </summary>
        private static void UpdateResponseReady(IAsyncResult asyncResult)
        {
            try
            {
                ((WebRequest)asyncResult.AsyncState).EndGetResponse(asyncResult).Close();
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }
    }
}
