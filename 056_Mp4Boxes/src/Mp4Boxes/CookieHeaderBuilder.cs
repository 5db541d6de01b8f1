/*
 * Joins cookies into one Cookie header value of name=value pairs separated by "; ": cookies a=1
 * and b=2 give "a=1; b=2", and an empty sequence gives an empty string.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Mp4Boxes
{
    public static class CookieHeaderBuilder
    {
        // Формируем строку из Cookies, которая пригодится для обмена данными с устройством
        public static string BuildHeader(IEnumerable<Cookie> cookie)
        {
            var cookieString = new StringBuilder();
            var appendSemicolon = false;
            foreach (var item in cookie)
            {
                if (appendSemicolon)
                {
                    cookieString.Append("; ");
                }

                cookieString.Append(item.Name + "=" + item.Value);
                appendSemicolon = true;
            }

            return cookieString.ToString();
        }
    }
}
