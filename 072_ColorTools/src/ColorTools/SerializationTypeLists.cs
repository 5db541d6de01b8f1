using System.Collections.Generic;

namespace ColorTools
{
    /// <summary>
    /// The allow lists SafeTypeBinder checks: plain value and geometry types by full name, generic
    /// collections by the start of their name, and assemblies (by module name) whose every type is
    /// trusted.
    /// </summary>
    internal static class SerializationTypeLists
    {
        public static readonly HashSet<string> KnownTypeNames = new HashSet<string>
        {
            "System.Object",
            "System.String",
            "System.Boolean",
            "System.Char",
            "System.Byte",
            "System.SByte",
            "System.Int16",
            "System.UInt16",
            "System.Int32",
            "System.UInt32",
            "System.Int64",
            "System.UInt64",
            "System.Single",
            "System.Double",
            "System.Decimal",
            "System.DateTime",
            "System.DateTimeOffset",
            "System.TimeSpan",
            "System.Guid",
            "System.Version",
            "System.Windows.Point",
            "System.Windows.Size",
            "System.Windows.Rect",
            "System.Windows.Vector",
            "System.Windows.Int32Rect",
            "System.Windows.Media.Matrix",
            "System.Drawing.Point",
            "System.Drawing.PointF",
            "System.Drawing.Size",
            "System.Drawing.SizeF",
            "System.Drawing.Rectangle",
            "System.Drawing.RectangleF",
            "System.Drawing.Color",
        };

        public static readonly List<string> GenericTypeNames = new List<string>
        {
            "System.Nullable`1",
            "System.Collections.Generic.List`1",
            "System.Collections.Generic.HashSet`1",
            "System.Collections.Generic.Dictionary`2",
            "System.Collections.Generic.KeyValuePair`2",
            "System.Collections.Generic.GenericEqualityComparer`1",
            "System.Collections.Generic.ObjectEqualityComparer`1",
            "System.Collections.Generic.EnumEqualityComparer`1",
            "System.Collections.Generic.GenericComparer`1",
            "System.Collections.Generic.ObjectComparer`1",
            "System.Tuple`",
        };

        public static readonly HashSet<string> AssemblyNames = new HashSet<string>
        {
            "029_Gardalor.dll",
        };
    }
}
