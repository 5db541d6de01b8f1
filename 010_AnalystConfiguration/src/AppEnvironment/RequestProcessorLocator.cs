using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class RequestProcessorLocator : ServerIdProvider
    {
        public RequestProcessorLocator()
        {
        }

        public RequestProcessorLocator(IRequestProcessorLocator requestProcessorLocator)
        {
            Locator = requestProcessorLocator;
        }

        public IRequestProcessorLocator Locator { get; set; }

    }
}
