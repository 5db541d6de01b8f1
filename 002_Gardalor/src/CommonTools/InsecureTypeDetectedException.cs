using System;

namespace CommonTools
{
    [Serializable]
    [AgentCore.TrustedSerializable]
    public class InsecureTypeDetectedException : ApplicationException
    {
        public InsecureTypeDetectedException(string message) : base(message)
        {
        }
    }
}
