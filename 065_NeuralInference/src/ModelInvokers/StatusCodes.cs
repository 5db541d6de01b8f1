/*
 * Status flags; each value is a separate bit, so several can combine, e.g. Initialized | GpuActive
 * = 66.
 */
using System;

namespace ModelInvokers
{
    [Flags]
    public enum StatusCodes
    {
        Initializing = 1,
        Initialized = 2,
        InitializeFail = 4,
        GpuError = 8,
        NotFound = 16,
        Error = 32,
        GpuActive = 64,
        ResponceExceptionRetried = 128
    }
}
