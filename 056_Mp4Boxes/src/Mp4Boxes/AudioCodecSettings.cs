/*
 * Empty base that groups the audio codec setting types under ConfigBase.
 */
namespace Mp4Boxes
{
    public abstract class AudioCodecSettings : ConfigBase
    {
    }
}
