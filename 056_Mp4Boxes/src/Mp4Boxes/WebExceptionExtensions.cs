/*
 * Extracts the HTTP status code from a WebException, returning null when there is no response and
 * throwing InvalidCastException when the response is not an HttpWebResponse.
 */
using System;
using System.Net;

namespace Mp4Boxes
{
    public static class WebExceptionExtensions
    {
        public static HttpStatusCode? GetStatusCode(this WebException exception)
        {
            if (exception.Response == null)
            {
                return null;
            }

            if (!(exception.Response is HttpWebResponse response))
            {
                throw new InvalidCastException(
                    $"The response of the device is not an HTTP response.Answer Type: {exception.Response.GetType()}");
            }

            return response.StatusCode;
        }
    }
}
