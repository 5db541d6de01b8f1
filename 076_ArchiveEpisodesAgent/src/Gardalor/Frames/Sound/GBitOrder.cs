/*
 * Byte order choice, with LittleEndian as the default zero value.
 */
namespace Gardalor.Frames.Sound
{
    public enum GBitOrder
    {
        LittleEndian,
        BigEndian
    }
}
