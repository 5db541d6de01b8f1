using System;
using System.Collections.Generic;

namespace Gardalor.Rest.Exceptions
{
   public enum HttpRequestMethod
    {
        // <gen>
        GET,
        POST,
        PUT,
        DELETE,
        Get,
        Post,
        Put,
        Delete,
        // </gen>
    }
}
