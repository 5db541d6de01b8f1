using System;

namespace Logging
{
    public interface IQueryParameters
    {
    }
}
