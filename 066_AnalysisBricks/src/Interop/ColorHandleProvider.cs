/*
 * Builds the native optical-flow line processor from ScoreWrapper settings and wraps native
 * results as T6nQksmfTfKClrlf7Ldl over a copied u5Z8IVmGJdEQwwBSuZTO.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class ColorHandleProvider : ProcessorBase<ScoreWrapper, GridSegment, u5Z8IVmGJdEQwwBSuZTO>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVOpticalFlowLineProcessor(ref handle, (ScoreWrapper*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<u5Z8IVmGJdEQwwBSuZTO> WrapResult(HandleWrapper* h) =>
            new T6nQksmfTfKClrlf7Ldl(*(u5Z8IVmGJdEQwwBSuZTO*)h);
    }
}
