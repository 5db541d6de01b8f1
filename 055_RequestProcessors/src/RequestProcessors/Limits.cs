/*
 * Holds level, step, burst and retry values as public static fields that are not readonly, so any
 * code can change them at runtime.
 */
namespace RequestProcessors
{
    public class Limits
    {
        public class Thresholds
        {
            public static int MinLevel = 1;
            public static int MaxLevel = 10;
            public static int MinStep = 1;
            public static int MaxStep = 10;
            public static int MinBurst = 1;
        }
        public class Tuning
        {
            public static int RetryCount = 1;
        }
    }
}
