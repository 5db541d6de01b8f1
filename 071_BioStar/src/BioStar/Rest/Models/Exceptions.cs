using System;
using System.Net.Http;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// Http request has failed.
    /// </summary>
    public class RequestFailedException : Exception
    {
        /// <summary>
        /// The message, Url and Response each go on their own line, so the failing address and body
        /// show up in logs.
        /// </summary>
        public RequestFailedException(string message, HttpRequestException e, string requestUri, string response) : base(message + 
            "\r\n"+
            " Url: " + requestUri + 
            "\r\n Response:" + 
            response, e)
        {
        }
    }

    /// <summary>
    /// Client operation has failed.
    /// </summary>
    public class ClientException : Exception
    {
        public ClientException(string message, Exception e) : base(message, e)
        {
        }
    }

    /// <summary>
    /// Login session has failed.
    /// </summary>
    public class LoginSessionException : Exception
    {
        /// <summary>
        /// The raw server response is appended so the cause of the login failure stays visible.
        /// </summary>
        public LoginSessionException(string response) : base("Biostar. Error creating login session. Response:" + response)
        {
        }
    }

    /// <summary>
    /// Protocol error.
    /// </summary>
    class ProtocolException : Exception
    {
        /// <summary>
        /// Internal, so only code in this assembly can raise it.
        /// </summary>
        public ProtocolException(string message) : base(message)
        {
        }
    }
}
