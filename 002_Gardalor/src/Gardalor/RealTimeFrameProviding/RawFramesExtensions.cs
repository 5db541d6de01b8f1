/*
 * Lifts the format checks onto RawFrameWrapper by delegating to its EncodingFormat. IsVideoFrame
 * and IsSoundFrame read FrameType instead. It also adds a check that an ordered sequence of frames
 * forms valid dependency chains.
 */
using System.Collections.Generic;
using Gardalor.RawFrames;

namespace Gardalor.RealTimeFrameProviding
{
    public static class RawFramesExtensions
    {
        /// <summary>
        /// Видео-кодек под которыми могут быть фреймы, зависимые от seek фрейма.
        /// </summary>
        public static bool IsVideoCodecWithDependencies(this RawFrameWrapper rawFrame)
            => rawFrame.EncodingFormat.IsVideoCodecWithDependencies();

        public static bool IsDependentFrame(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsDependentFrame();

        public static bool IsPFrame(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsPFrame();

        public static bool IsBFrame(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsBFrame();

        public static bool IsIFrame(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsIFrame();

        public static bool IsVideoFrame(this RawFrameWrapper rawFrame) => rawFrame.FrameType == FrameTypes.Picture;

        public static bool IsSoundFrame(this RawFrameWrapper rawFrame) => rawFrame.FrameType == FrameTypes.Sound;

        public static bool IsMjpeg(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsMjpeg();

        public static bool IsMpeg4(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsMpeg4();

        public static bool IsH264(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsH264();

        public static bool IsHevc(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsHevc();

        public static bool IsMxPeg(this RawFrameWrapper rawFrame) => rawFrame.EncodingFormat.IsMxPeg();

        /// <summary>
        /// Each independent frame starts a chain. Every dependent frame must follow within its
        /// chain and name the immediately preceding frame's Id as PrevFrameId. I(1), P(2, prev 1),
        /// P(3, prev 2) passes; a list starting with a P frame fails, and so does P(3, prev 1)
        /// after P(2). An empty sequence passes.
        /// </summary>
        public static bool IsCorrectDepends(this IEnumerable<RawFrameWrapper> list)
        {
            RawFrameWrapper pred = null;
            foreach (var frame in list)
            {
                var isIndependent = !frame.IsDependentFrame();
                // An independent frame starts a new chain.
                if (isIndependent)
                {
                    pred = null;
                }

                if (pred == null)
                {
                    if (!isIndependent)
                        return false;
                }
                else
                {
                    if (isIndependent)
                        return false;

                    // A dependent frame with no PrevFrameId fails even when a chain is open.
                    if (frame.PrevFrameId == null || frame.PrevFrameId != pred.Id)
                        return false;
                }

                // pred always holds the immediately preceding frame, so each link is checked
                // against its direct neighbour.
                pred = frame;
            }

            return true;
        }
    }
}
