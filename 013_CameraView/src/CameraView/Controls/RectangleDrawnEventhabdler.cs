/*
 * Declares the handler signature for rectangle-drawn events on controls.
 */
namespace CameraView.Controls
{
    public delegate void RectangleDrawnEventhabdler(object source, RectangleSrawnEventArgs args);
}
