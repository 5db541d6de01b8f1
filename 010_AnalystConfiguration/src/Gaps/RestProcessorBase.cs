using System.Collections.Generic;
using System;
using AppEnvironment;

namespace EventUtilities
{
    /// <summary>
    /// Raw HTTP processor for the JSON REST routes.
    /// </summary>
    [Serializable]

    public abstract class RestProcessorBase : DateTimeParser
    {
        public RestProcessorBase()
        {
        }

        public RestProcessorBase(AccessRules.Logger logger)
        {
            Logger = logger;
        }

        public AccessRules.Logger Logger { get; set; }

        public RestProcessorBase(AccessRules.Logger log, bool arg1)
        {
            Log = log;
            Arg1 = arg1;
        }

        public AccessRules.Logger Log { get; set; }
        public bool Arg1 { get; set; }

    }
}
