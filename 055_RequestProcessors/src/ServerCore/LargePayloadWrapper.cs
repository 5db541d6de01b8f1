using System;

namespace ServerCore
{
    /// <summary>Announces a large result sent in pieces: how many pieces follow.</summary>
    [Serializable]
    public class LargePayloadWrapper
    {
        public LargePayloadWrapper(int pieceCount)
        {
            PieceCount = pieceCount;
        }

        public int PieceCount { get; }
    }

    /// <summary>Selects processes by name (without extension, any case).</summary>
    public class ProcessNameFilter
    {
        public ProcessNameFilter(string processName)
        {
            ProcessName = System.IO.Path.GetFileNameWithoutExtension(processName ?? string.Empty);
        }

        public string ProcessName { get; }

        public bool Matches(System.Diagnostics.Process process) =>
            string.Equals(process.ProcessName, ProcessName, StringComparison.OrdinalIgnoreCase);
    }
}
