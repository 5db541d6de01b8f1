/*
 * Extension methods that read the string fields of a CalvaraXmlFeatureApp. The type element,
 * compared without regard to case, decides which kind of app it is. Each getter returns 0 or an
 * empty string instead of throwing when the type does not match or a value is missing or
 * unparsable.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVprPlugin.Countries
{
    internal static class FeatureAppExtensions
    {
        public static bool IsChannelsApp(this CalvaraXmlFeatureApp app)
        {
            if (string.IsNullOrEmpty(app.Type))
            {
                return false;
            }
            return string.Equals(app.Type, "channels", System.StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Applies only to a channels app. Channels "4" gives 4, while null, "" or "four" give 0. A
        /// negative string such as "-1" parses and is returned as -1.
        /// </summary>
        public static int GetChannelCount(this CalvaraXmlFeatureApp app)
        {
            if (!IsChannelsApp(app))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(app.Channels))
            {
                return 0;
            }
            if (!int.TryParse(app.Channels, out var i))
            {
                return 0;
            }
            return i;
        }

        /// <summary>
        /// Follows the same rules as GetChannelCount, applied to the fps element.
        /// </summary>
        public static int GetFrameRate(this CalvaraXmlFeatureApp app)
        {
            if (!IsChannelsApp(app))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(app.Fps))
            {
                return 0;
            }
            if (!int.TryParse(app.Fps, out var i))
            {
                return 0;
            }
            return i;
        }

        public static bool IsGeneralApp(this CalvaraXmlFeatureApp app)
        {
            if (string.IsNullOrEmpty(app.Type))
            {
                return false;
            }
            return string.Equals(app.Type, "general", System.StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsTemplatesApp(this CalvaraXmlFeatureApp app)
        {
            if (string.IsNullOrEmpty(app.Type))
            {
                return false;
            }
            return string.Equals(app.Type, "templates", System.StringComparison.InvariantCultureIgnoreCase);
        }

        public static string GetTemplateName(this CalvaraXmlFeatureApp app)
        {
            if (!IsTemplatesApp(app))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(app.Name))
            {
                return string.Empty;
            }
            // Both patterns are anchored and case-sensitive, so only a leading "vpwi-" and a
            // trailing ".dll" are removed. For example, "vpwi-rks-2.dll" becomes "rks-2", the
            // first dash-separated part is "rks", and normalization gives "rk". A name with no
            // dash is returned whole.
            var str = Regex.Replace(Regex.Replace(app.Name, @"^vpwi-", string.Empty), @"\.dll$", string.Empty);
            return NormalizeTemplateName(str.Split('-').FirstOrDefault());
        }

        /// <summary>
        /// Maps only these two exact spellings; any other name is returned unchanged.
        /// </summary>
        private static string NormalizeTemplateName(string name)
        {
            if (name == "rks")
            {
                name = "rk";
            }
            if (name == "abh")
            {
                name = "ab";
            }
            return name;
        }
    }
}
