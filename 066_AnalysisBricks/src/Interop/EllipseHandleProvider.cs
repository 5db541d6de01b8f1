/*
 * Creates a handle via GuemQ8Of1gx from TrackingSettings and wraps results as Xm8dbNmft2KKaHAhIyZb
 * over a copied PixelBoundsFlag.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class EllipseHandleProvider : AnalysisStageBase<TrackingSettings, hfyLlemQ9dJbntOtfIo6, PixelBoundsFlag>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.GuemQ8Of1gx(ref handle, (TrackingSettings*)h);
            return handle;
        }
        /// <summary>
        /// The PixelCell pointer must really address a PixelBoundsFlag.
        /// </summary>
        protected override unsafe NativeViewBase<PixelBoundsFlag> BuildView(PixelCell* h) =>
            new Xm8dbNmft2KKaHAhIyZb(*(PixelBoundsFlag*)h);
    }
}
