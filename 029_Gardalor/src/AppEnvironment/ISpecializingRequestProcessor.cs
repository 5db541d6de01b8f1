using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ISpecializingRequestProcessor<T> : IRequestProcessor
    {
    }
}
