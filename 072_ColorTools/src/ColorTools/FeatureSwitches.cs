/*
 * Reports a switch that is hard-wired off: IsEnabled always returns false.
 */
namespace ColorTools
{
    public static class FeatureSwitches
    {
        public static bool IsEnabled()
        {
            return false;
        }
    }
}
