using System;
using System.Windows;
using Gardalor;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>A PTZ command to a camera (carried out by its device driver).</summary>
    [Serializable]
    public abstract class PtzCommand : ChannelCommand
    {
    }
}

namespace Gardalor.ClientServer
{
    using RequestProcessors;

    [Serializable]
    public class BackLightModePtzCommand : PtzCommand
    {
        public BackLightModePtzCommand(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; }
    }

    [Serializable]
    public class BlackAndWhiteModePtzCommand : PtzCommand
    {
        public BlackAndWhiteModePtzCommand(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; }
    }

    [Serializable]
    public class SwitchInfraredLightPtzCommandWithSettingState : PtzCommand
    {
        public SwitchInfraredLightPtzCommandWithSettingState(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; }
    }

    /// <summary>Opens (positive step) or closes the iris.</summary>
    [Serializable]
    public class ChangeIrisPtzCommand : PtzCommand
    {
        public ChangeIrisPtzCommand(int step) { Step = step; }
        public int Step { get; }
    }

    [Serializable]
    public class SetAutoIrisPtzCommand : PtzCommand
    {
    }

    /// <summary>Focuses far (positive step) or near.</summary>
    [Serializable]
    public class ChangeFocusPtzCommand : PtzCommand
    {
        public ChangeFocusPtzCommand(int step) { Step = step; }
        public int Step { get; }
    }

    [Serializable]
    public class SetAutoFoucsPtzCommand : PtzCommand
    {
    }

    /// <summary>Asks the camera for its position; the answer comes as a CameraAbsolutePositionPtzEvent.</summary>
    [Serializable]
    public class GetAbsolutePositionPtzCommand : PtzCommand
    {
    }

    /// <summary>Moves by pan, tilt and zoom speeds (the sign gives the direction; 0 stops).</summary>
    [Serializable]
    public class SetRelativePositionPtzCommand : PtzCommand
    {
        public SetRelativePositionPtzCommand(int pan, int tilt, int zoom) { Pan = pan; Tilt = tilt; Zoom = zoom; }
        public int Pan { get; }
        public int Tilt { get; }
        public int Zoom { get; }
    }

    /// <summary>Moves to pan, tilt and zoom positions.</summary>
    [Serializable]
    public class SetAbsolutePositionPtzCommand : PtzCommand
    {
        public SetAbsolutePositionPtzCommand(int pan, int tilt, int zoom) { Pan = pan; Tilt = tilt; Zoom = zoom; }
        public int Pan { get; }
        public int Tilt { get; }
        public int Zoom { get; }
    }

    [Serializable]
    public class ZoomPtzCommand : PtzCommand
    {
        public ZoomPtzCommand(int relativePosition) { ZoomValue = relativePosition; }
        public int ZoomValue { get; }
    }

    /// <summary>Centres the camera on a point of the picture of the given stream (size in pixels).</summary>
    [Serializable]
    public class MoveToPtzCommand : PtzCommand
    {
        public MoveToPtzCommand(StreamTypes streamType, Point center, Size streamSize)
        {
            StreamType = streamType;
            Point = center;
            Size = streamSize;
        }

        public StreamTypes StreamType { get; }
        public Point Point { get; }
        public Size Size { get; }
    }
}
