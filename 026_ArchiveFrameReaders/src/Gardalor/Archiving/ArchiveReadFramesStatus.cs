/*
 * States of a frame read; Initializing makes FramesArchiveReader seek before stepping.
 */
namespace Gardalor.Archiving
{
    using Gardalor.NewArchive;
    using Gardalor.RealTimeFrameProviding;

    public enum ArchiveReadFramesStatus
    {
        Disabled = 0x00000000,
        Initializing = 0x00000001,
        Downloading = 0x00000002,
        Finished = 0x00000004,
    }
}
