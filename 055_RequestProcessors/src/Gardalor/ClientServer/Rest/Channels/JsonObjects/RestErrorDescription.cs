/*
 * Wraps an error text for a JSON response; the parameterless constructor leaves ErrorMessage null.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestErrorDescription
    {
        public string ErrorMessage;

        public RestErrorDescription()
        {
        }

        public RestErrorDescription(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
}
