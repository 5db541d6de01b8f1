using System;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// Marks an HTTP request processor: the first path segment it answers and the checks the server runs before it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [Serializable]

    public class RawRequestProcessorRegInfoAttribute : Attribute
    {
        public string RequestName { get; set; }
        public bool NeedAuth { get; set; }
        public bool NeedLicense { get; set; } = true;
        public Type RequestProcessorType { get; set; }
    }
}
