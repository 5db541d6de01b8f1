/*
 * Two stream kinds with fixed numeric values, 0 and 1.
 */
namespace SymeZo.Hls.FFmpeg.Interop
{
    internal enum HlsStreamType
    {
        Video = 0,
        Sound = 1
    }
}
