/*
 * Two plate analysis modes: Default as 0 and Dnn as 1.
 */
namespace AutoVPRSPlugin
{
    public enum PlateAnalyseMethod
    {
        Default = 0,
        Dnn = 1
    }
}
