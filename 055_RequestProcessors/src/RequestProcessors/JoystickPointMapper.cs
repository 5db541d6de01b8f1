/*
 * Scales a joystick position into pixel coordinates of an area of the given size.
 */
using System;

namespace RequestProcessors
{
    static class JoystickPointMapper
    {
        /// <summary>
        /// The joystick spans 14 units around the origin, and the shift by 7 moves it into 0..14.
        /// On a 100x100 area (0, 0) maps to (50, 50) and (7, -7) to (100, 100). Results are
        /// truncated to whole pixels.
        /// </summary>
        public static System.Windows.Point MapJoystickPoint(System.Windows.Point point, System.Windows.Size size)
        {
            const double JoystickOffset = 7;
            const double JoystickWidth = 14;
            const double JoystickHeight = 14;
            var x = point.X + JoystickOffset;
            var y = Math.Abs(
                point.Y - JoystickOffset);
            var xRatio = x / JoystickWidth;
            var yRatio = y / JoystickHeight;
            var mappedX = (int)(size.Width * xRatio);
            var mappedY = (int)(size.Height * yRatio);
            return new System.Windows.Point(mappedX, mappedY);
        }
    }
}
