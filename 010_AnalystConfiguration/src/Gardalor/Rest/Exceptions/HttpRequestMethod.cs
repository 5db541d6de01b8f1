using System;
using System.Collections.Generic;

namespace Gardalor.Rest.Exceptions
{
   public enum HttpRequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        Get,
        Post,
        Put,
        Delete,
    }
}
