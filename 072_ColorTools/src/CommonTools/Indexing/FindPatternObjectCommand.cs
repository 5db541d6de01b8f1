/*
 * A find-objects command that passes all five block arguments unchanged to its base and carries
 * the archive marker but not the protocol-message marker.
 */
using System;
using Gardalor.Analysis;
using SerializationMarkers;

namespace CommonTools.Indexing
{
    [Serializable]
    [ArchiveMarker]
    public class FindPatternObjectCommand : FindObjectsCommand
    {
        public FindPatternObjectCommand(PossibleClasses objectType, int blockWidth, int blockHeight,
            byte[] blockBytes, int blockStride)
            : base(objectType, blockWidth, blockHeight, blockBytes, blockStride)
        { }
    }
}
