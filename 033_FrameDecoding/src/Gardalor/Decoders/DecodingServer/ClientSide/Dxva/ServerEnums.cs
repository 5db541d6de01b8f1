/*
 * Holds small enums for a decoding server client: CPU and GPU balance direction, serialized
 * command kinds and shared memory open mode.
 */
namespace Gardalor.Decoders.DecodingServer.ClientSide.Dxva
{
    internal enum BalanceType
    {
        None = 0,
        CpuToGpu = 1,
        GpuToCpu = 2
    }
}

namespace Gardalor.Decoders.DecodingServer.Common.Serializing.Commands
{
    internal enum CommandType
    {
        Attach = 0,
        Remove = 1,
        KeepAlive = 2
    }
}

namespace Gardalor.Decoders.DecodingServer.Common.SharedMemory
{
    internal enum SharedMemoryFileMode
    {
        Create = 0,
        OpenExisting = 1
    }
}
