using System;

namespace Logging
{
    public interface IRestMessageUriRouter
    {
    }
}
