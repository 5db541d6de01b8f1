/*
 * Alert zone kinds whose Description attributes hold localization keys for labelling the alert
 * event's AlertType field.
 */
using System.ComponentModel;

namespace HardHatDetection.Common.Events
{
    public enum AlertZoneTypeShort
    {
        [Description("Common.Tracker.TrackerUtils.DescriptionLineIntersection")]
        LineIntersection,
        [Description("Common.Tracker.TrackerUtils.DescriptionMovingInZone")]
        MovingInZone
    }
}
