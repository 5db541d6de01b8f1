using System.Collections.Generic;

namespace AgentCore
{
    internal static class SerializationAllowList
    {
        public static readonly List<string> AllowedTypeNames = new List<string>()
        {
            "System.Object",
            "System.Boolean",
            "System.Byte",
            "System.Double",
            "System.Decimal",
            "System.Single",
            "System.String",
            "System.Guid",
            "System.DateTime",
            "System.TimeSpan",
            "System.IntPtr",
            "System.Int16",
            "System.Int32",
            "System.Int64",
            "System.UInt16",
            "System.UInt32",
            "System.UInt64",
            "System.Version",
            "System.Uri",
            "System.Type",
            "System.Exception",
            "System.TimeZoneInfo",
            "System.TimeZoneInfo+AdjustmentRule",
            "System.TimeZoneInfo+TransitionTime",
            "System.Collections.Hashtable",
            "System.Collections.Specialized.NameValueCollection",
            "System.Collections.CaseInsensitiveHashCodeProvider",
            "System.Collections.CaseInsensitiveComparer",
            "System.Collections.ArrayList",
            "System.Drawing.Color",
            "System.Drawing.RectangleF",
            "System.Drawing.PointF",
            "System.Drawing.Size",
            "System.Windows.Point",
            "System.Windows.Rect",
            "System.Windows.Size",
            "System.Windows.Int32Rect",
            "System.Windows.Vector",
            "System.Windows.Media.PixelFormat",
            "System.Windows.Media.Matrix",
            "System.Xml.XmlQualifiedName",
            "System.Collections.ArrayList",
            "System.Security.Cryptography.X509Certificates.X509Certificate2",
            "System.Net.CookieCollection",
            "System.Text.Encoding",
            "System.Net.IPEndPoint",
            "System.Net.IPAddress",
            "System.Net.WebException",
            "System.Net.Sockets.SocketException",
            "System.Globalization.TextInfo",
            "System.Globalization.CompareInfo",
            "System.IO.IOException"
        };

        public static readonly List<string> AllowedGenericTypePrefixes = new List<string>()
        {
            "System.Lazy`",
            "System.Action`",
            "System.Tuple`",
            "System.Nullable`",
            "System.Collections.Generic.List`",
            "System.Collections.Generic.Dictionary`",
            "System.Collections.Generic.KeyValuePair`",
            "System.Collections.Generic.LinkedList`",
            "System.Collections.Generic.HashSet`",
            "System.Collections.Generic.ByteEqualityComparer`",
            "System.Collections.Generic.EnumEqualityComparer`",
            "System.Collections.Generic.GenericEqualityComparer`",
            "System.Collections.Generic.LongEnumEqualityComparer`",
            "System.Collections.Generic.NullableEqualityComparer`",
            "System.Collections.Generic.ObjectEqualityComparer`",
            "System.Collections.Generic.SByteEnumEqualityComparer`",
            "System.Collections.Generic.ShortEnumEqualityComparer`",
            "System.Collections.ObjectModel.ReadOnlyCollection`"
        };

        public static readonly List<string> TrustedAssemblyModules = new List<string>()
        {
            "Basic.dll",
            "PrimCam.dll"
        };
    }
}
