/*
 * Activity levels reported per zone; only Active starts a timeline segment.
 */
namespace ActivityMonitoring.Common
{
    [System.Serializable]
    [Archiving2.Reporting]
    public enum Activity
    {
        Active,
        LowActive,
        Inactive,
    }
}
