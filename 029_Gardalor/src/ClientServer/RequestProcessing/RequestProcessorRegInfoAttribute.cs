using System;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// Marks a typed (binary client protocol) request processor and the checks the server runs before it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [Serializable]

    public class RequestProcessorRegInfoAttribute : Attribute
    {
        public bool NeedAuth { get; set; }
        public bool NeedConfig { get; set; }
        public bool NeedLicense { get; set; } = true;
        public bool NeedSameVersion { get; set; }
        public bool CanExecuteWhenIncorrectState { get; set; }
    }
}
