/*
 * Enumerates colour formats with explicit int values, NONE at -1 and the rest numbered 0 to 23, so
 * each member keeps its number when members are added or reordered.
 */
namespace Gardalor.Decoders.PlatformInvoke
{
    public enum IppColorFormat
    {
        NONE = -1,
        YV12 = 0,
        NV12 = 1,
        YUY2 = 2,
        UYVY = 3,
        YUV411 = 4,
        YUV420 = 5,
        YUV422 = 6,
        YUV444 = 7,
        YUV_VC1 = 8,
        Y411 = 9,
        Y41P = 10,
        RGB32 = 11,
        RGB24 = 12,
        RGB565 = 13,
        RGB555 = 14,
        RGB444 = 15,
        GRAY = 16,
        YUV420A = 17,
        YUV422A = 18,
        YUV444A = 19,
        YVU9 = 20,
        GRAYA = 21,
        D3D_SURFACE = 22,
        LVA_SURFACE = 23,
    }
}
