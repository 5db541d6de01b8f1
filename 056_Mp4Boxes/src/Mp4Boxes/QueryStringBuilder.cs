/*
 * Builds a URL query string from a NameValueCollection and holds a few shared static values.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace Mp4Boxes
{
    public static partial class QueryStringBuilder
    {
        /// <summary>
        /// An empty collection gives an empty string, anything else '?' plus URL-encoded pairs
        /// joined by '&amp;'. Example: a=1 and b="x y" give "?a=1&amp;b=x+y". A key with several
        /// values gets them comma-joined by nvc[key], encoded as %2c.
        /// </summary>
        public static string BuildQueryString(NameValueCollection nvc)
        {
            if (nvc.Count == 0)
                return "";

            var array = Array.ConvertAll(nvc.AllKeys,
                key => string.Format("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(nvc[key])));

            return "?" + string.Join("&", array);
        }

        public static bool IsEnabled
        {
            // Always true.
            get { return true; }
        }

        /// <summary>
        /// A mutable static field, so any code can reassign it for every user.
        /// </summary>
        public static string Server = "Macroscop";
        /// <summary>
        /// readonly fixes only the reference; any caller can still change the array's bytes.
        /// </summary>
        public static readonly byte[] DoubleCrlfBytes = new byte[]
        {
            (byte) '\r', (byte) '\n', (byte) '\r', (byte) '\n'
        };
    }
}
