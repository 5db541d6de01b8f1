using System;

namespace AppEnvironment
{
    /// <summary>Finds the processor of a request.</summary>
    public class ServerIdProvider
    {
        public virtual IRequestProcessor CreateProcessor<T>(T request, IRequestProcessorParams parameters) where T : RequestBase
        {
            throw new NotSupportedException("No processor for " + typeof(T).Name);
        }

        public virtual IRequestProcessor CreateDirectProcessor<T>(T request) where T : RequestBase
        {
            throw new NotSupportedException("No processor for " + typeof(T).Name);
        }
    }
}
