using System;
using Gardalor.Analysis;
using SerializationMarkers;

namespace CommonTools.Indexing
{
    /// <summary>
    /// Base search command; BlockBytes with BlockWidth, BlockHeight and BlockStride describe the
    /// sample region to compare against.
    /// </summary>
    [Serializable]
    [ArchiveMarker]
    [ProtocolMessage]
    public class FindObjectsCommand
    {
        public PossibleClasses ObjectType { get; }

        public int BlockWidth { get;  }

        public int BlockHeight { get;  }

        public byte[] BlockBytes { get;  }

        /// <summary>
        /// Смещение (в байтах) для второй и следующих строк блока сравнения внутри полного кадра.
        /// </summary>
        public int BlockStride { get; }

        /// <summary>
        /// Искать объекты на 1 камере.
        /// </summary>
        public FindObjectsCommand(PossibleClasses objectType, int blockWidth, int blockHeight,
            byte[] blockBytes, int blockStride)
        {
            ObjectType = objectType;
            BlockWidth = blockWidth;
            BlockHeight = blockHeight;
            BlockBytes = blockBytes;
            BlockStride = blockStride;
        }
    }
}
