/*
 * Builds the native color comparator from Ydnm90mafuCgXurcdH30 settings and wraps native results
 * as OpacityView over a copied ColorComparatorResult.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class ContourHandleProvider : ProcessorBase<Ydnm90mafuCgXurcdH30, sR967amqEcxyHMRGJ4Eo, ColorComparatorResult>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // Local starts at zero and the factory fills it by ref.
            ProcessorFactoryNative.CreateCVColorComparator(ref handle, (Ydnm90mafuCgXurcdH30*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<ColorComparatorResult> WrapResult(HandleWrapper* h) =>
            new OpacityView(*(ColorComparatorResult*)h);
    }
}
