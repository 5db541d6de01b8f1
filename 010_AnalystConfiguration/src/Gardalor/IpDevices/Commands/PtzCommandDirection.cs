namespace Gardalor.IpDevices.Commands
{
    /// <summary>The directions a PTZ command may move in, as the camera's capabilities give them.</summary>
    public static class PtzCommandDirection
    {
        public const Gardalor.IpDevices.PTZ.PanTiltDirection None = Gardalor.IpDevices.PTZ.PanTiltDirection.None;
    }
}
