/*
 * Holds a shared default icon size of 32 by 32 pixels.
 */
using System.Drawing;

namespace AlertZoneRules
{
    internal static class DrawingConstants
    {
        public static class IconSizes
        {
            public static Size DefaultIconSize = new Size(32, 32);
        }
    }
}
