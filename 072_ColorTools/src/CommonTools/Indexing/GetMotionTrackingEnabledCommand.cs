/*
 * Serializable command with no fields; only its type distinguishes it.
 */
using System;
using SerializationMarkers;

namespace CommonTools.Indexing
{
    [Serializable]
    [ProtocolMessage]
    [ArchiveMarker]
    public class GetMotionTrackingEnabledCommand
    {}
}
