/*
 * Three detector levels with explicit values 0, 1 and 2, Nothing lowest.
 */
namespace SmokeFireDetectorLogic
{
    public enum DetectorState
    {
        Nothing = 0,
        Warning = 1,
        Alarm = 2
    }
}
