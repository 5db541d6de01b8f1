/*
 * Creates the native dense optical-flow calculator from the rpE9MhmkNT1F1IcYhACL settings at h;
 * all other behavior comes from ResultMarshalBase.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class CurveHandleProvider : ResultMarshalBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVDenseOpticalFlowCalculator(ref handle, (rpE9MhmkNT1F1IcYhACL*)h);
            return handle;
        }
    }
}
