using System;
namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>One named parameter of a command request.</summary>
    [Serializable]

    public class RequestParameter
    {
        public RequestParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
