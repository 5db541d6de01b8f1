/*
 * Exception with only a message, for invalid external system configuration.
 */
using System;

namespace FrameProviding
{
    public class ExternalSystemConfigurationException : Exception
    {
        public ExternalSystemConfigurationException(string message) : base(message)
        {
        }
    }
}
