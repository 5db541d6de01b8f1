/*
 * Reads a mode's display name through ReflectionHelper, passing the field names "NewName" and
 * "Name".
 */
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public static class PanoramicModeExtensions
    {
        public static string GetName(this PanoramicMode mode)
        {
            return (string)ReflectionHelper.GetFieldValue(mode, "NewName", "Name");
        }
    }
}
