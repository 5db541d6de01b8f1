/*
 * Checks a Biostar JSON reply body for an error status and turns it into an exception. An empty
 * body passes unchecked; otherwise code 101 raises LoginSessionException, any other non-zero code
 * raises ProtocolException, and 0 returns normally.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Torvinix.Biostar2.Biostar.Rest;

namespace BioStar.Rest.Models
{
    internal class ResponseValidator
    {
        public static void ThrowOnError(string responseBody)
        {
            if (string.IsNullOrEmpty(responseBody))
            {
                return;
            }

            // A non-empty body must be JSON shaped like {"Response":{"code":...}}, or
            // deserialization throws here.
            RestResponseMessage resp = JsonConvert.DeserializeObject<RestResponseMessage>(responseBody);
            int ChangePasscodeNeededResponseCode = 101;

            if (resp.Response.Code == ChangePasscodeNeededResponseCode)
            {
                throw new LoginSessionException(resp.Response.Message);
            }

            int noErrorCode = 0;
            if (resp.Response.Code != noErrorCode)
            {
                throw new ProtocolException(resp.Response.Message);
            }
        }
    }   
}
