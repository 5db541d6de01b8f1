/*
 * Frame receiver that lowers the reconnect interval from the base 15000 ms to 1000 ms.
 */
namespace Mp4Boxes
{
    public class ShortIntervalFrameReceiver : CameraFrameReceiver
    {
        public ShortIntervalFrameReceiver()
        {
            reconnectInterval = 1000;
        }
    }
}
