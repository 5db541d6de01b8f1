/*
 * Reports a GPU as present only when a file named FRSINGLEGPU exists, resolved against the current
 * working directory.
 */
namespace InteractiveSearchHost
{
    public class GpuAvailability
    {
        public static string Tag = "0gW";
        public static bool IsGpuPresent()
        {
            if (System.IO.File.Exists("FRSINGLEGPU"))
                return true;
            return false;
        }
    }
}
