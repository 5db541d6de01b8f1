/*
 * Declares the handler signature for timeline bound-update events.
 */
namespace CameraView.Controls.TimeLine
{
    public delegate void UpdateBoundsEventHandler(object source, UpdateBoundsEventArgs args);
}
