/*
 * Checks HTTP replies from the REST service before callers use them. EnsureJsonContentAsync first
 * requires the media type to be exactly application/json. It then reads the body and requires its
 * JSON code to parse as a non-negative integer. Otherwise it throws RestCallException with "(code)
 * message".
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZkBioSecurity.Common.Rest;

namespace AccessEvents;

internal static class RestResponseHelper
{
    public static async Task EnsureJsonContentAsync(HttpResponseMessage response)
    {
        RestResponseHelper.EnsureJsonContentType(response, "application/json");
        await RestResponseHelper.ValidateRestResponseAsync(response);
    }

    public static async Task ValidateRestResponseAsync(HttpResponseMessage response)
    {
        string jsonInput = await response.Content.ReadAsStringAsync();
        // An empty body passes without any JSON check.
        if (string.IsNullOrEmpty(jsonInput))
        {
            return;
        }
        RestResponseMessage restResponse = JsonConvert.DeserializeObject<RestResponseMessage>(jsonInput);
        int code;
        // "0" or "12" passes and "-1" throws; a missing code (null) or non-numeric text such as
        // "ok" also throws.
        if (!int.TryParse(restResponse.Code, out code))
        {
            throw new RestCallException("(" + restResponse.Code + ") " + restResponse.Message + " ");
        }
        if (code < 0)
        {
            throw new RestCallException("(" + restResponse.Code + ") " + restResponse.Message + " ");
        }
    }

    public static void EnsureJsonContentType(HttpResponseMessage response, string expectedMediaType)
    {
        string text = response.Content.Headers.ContentType?.MediaType;
        // MediaType leaves out parameters, so "application/json; charset=utf-8" passes, but the
        // ordinal comparison rejects "Application/JSON". A missing Content-Type header gives null
        // and throws with an empty string.
        if (!string.Equals(text, expectedMediaType))
        {
            throw new InvalidContentTypeException(text ?? "");
        }
    }
}
