/*
 * Mutable holder for a single video stream format value.
 */
using Gardalor.Config;

namespace Gardalor.Common
{
    public class VideoSettings
    {
        public VideoStreamFormats format;
    }
}
