using System;
using System.Collections.Generic;

namespace Gardalor.Scenario
{
    [Serializable]

    public class Value
    {
        private readonly object _requestProcessor;

        /// <summary>A running request worker: the request processor serving it.</summary>
        public Value(object requestProcessor)
        {
            _requestProcessor = requestProcessor;
        }

        public dynamic GetRequestProcessor() { return _requestProcessor; }
    }
}
