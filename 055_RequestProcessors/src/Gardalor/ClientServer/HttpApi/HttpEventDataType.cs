/*
 * Names the data kinds an HTTP event field can carry.
 */
using System.Diagnostics.CodeAnalysis;

namespace Gardalor.ClientServer.HttpApi
{
    [SuppressMessage("Microsoft.Performance", "CA1027:MarkEnumsWithFlags", Justification = "Flags is not applicable as not all enum values are bit-controlled.")]
    public enum HttpEventDataType
    {
        Primitive,
        DateTime,
        VarChar,
        Blob,
        String,
        Guid,
        EnumCollection,
        /// <summary>
        /// Implicit numbering makes TimeStamp 7 and Unknow 8, and any member inserted earlier
        /// shifts both.
        /// </summary>
        TimeStamp,
        Unknow
    }
}
