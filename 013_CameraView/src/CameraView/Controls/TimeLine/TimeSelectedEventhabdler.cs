/*
 * Declares the handler signature for time-selected events on the timeline.
 */
namespace CameraView.Controls.TimeLine
{
    public delegate void TimeSelectedEventHandler(object source, TimeSelectedEventArgs args);
}
