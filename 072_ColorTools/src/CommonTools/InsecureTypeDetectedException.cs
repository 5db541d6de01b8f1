/*
 * Serializable, message-only exception thrown by SafeTypeBinder for disallowed types; its
 * ArchiveMarker lets the binder admit it.
 */
using System;
using SerializationMarkers;

namespace CommonTools
{
    [Serializable]
    [ArchiveMarker]
    public class InsecureTypeDetectedException : ApplicationException
    {
        public InsecureTypeDetectedException(string message)
            : base(message)
        {
        }
    }
}
