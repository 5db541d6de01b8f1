/*
 * Command objects for a channel, arranged as a class tree. RawChannelCommand is the root. The
 * manual recording switches derive from it directly, while the digital output and PTZ commands
 * derive from RawCameraCommand. Each class only carries values given to its constructor, and
 * geometry uses the WPF Point, Size and Rect types.
 */
using System.Windows;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    public class RawChannelCommand
    {
        public RawChannelCommand()
        {
        }
    }

    public class RawCameraCommand : RawChannelCommand
    {
        public RawCameraCommand()
        {
        }
    }

    /// <summary>
    /// RecState tells the two subclasses apart: enabling sets it to true and disabling sets it to
    /// false.
    /// </summary>
    public abstract class RawSwitchManualRecCommand : RawChannelCommand
    {
        public bool RecState;

        protected RawSwitchManualRecCommand()
        {
        }
    }

    public class RawEnableRecordingCommand : RawSwitchManualRecCommand
    {
        public int TimeInterval;

        /// <summary>
        /// Without an interval, TimeInterval is -1; the other constructor stores the given
        /// msInterval as is.
        /// </summary>
        public RawEnableRecordingCommand()
        {
            RecState = true;
            TimeInterval = -1;
        }

        public RawEnableRecordingCommand(int msInterval)
        {
            RecState = true;
            TimeInterval = msInterval;
        }
    }

    public class RawDisableRecordingCommand : RawSwitchManualRecCommand
    {
        public RawDisableRecordingCommand()
        {
            RecState = false;
        }
    }

    public abstract class RawDigitalOutputsCommand : RawCameraCommand
    {
        protected RawDigitalOutputsCommand()
        {
        }
    }

    /// <summary>
    /// Sets one output port to a value; both properties can be changed after construction.
    /// </summary>
    public class RawSetDigitalOutputCommand : RawDigitalOutputsCommand
    {
        public int PortId { get; set; }
        public int Value { get; set; }

        public RawSetDigitalOutputCommand(int portId, int value)
        {
            PortId = portId;
            Value = value;
        }
    }

    /// <summary>
    /// Pulses keeps the array reference that was passed in, so later changes the caller makes to
    /// that array show up in the command.
    /// </summary>
    public class RawSetDigitalPulsesCommand : RawDigitalOutputsCommand
    {
        public int PortId { get; set; }
        public PortRange[] Pulses { get; set; }

        public RawSetDigitalPulsesCommand(int portId, PortRange[] pulses)
        {
            PortId = portId;
            Pulses = pulses;
        }
    }

	/// <summary>
	/// Base for PTZ commands; RawGoHomePtzCommand and RawStopPtzCommand carry no values and are
	/// told apart by type alone.
	/// </summary>
	public class RawPtzCommand : RawCameraCommand
	{
		public RawPtzCommand()
		{
		}
	}

	public class RawGoToPresetPtzCommand : RawPtzCommand
	{
		public int PresetIndex { get; private set; }
		public RawGoToPresetPtzCommand(int presetIndex)
		{
			PresetIndex = presetIndex;
		}
	}

	public class RawGoHomePtzCommand : RawPtzCommand
	{
		public RawGoHomePtzCommand()
		{
		}
	}

	public class RawStopPtzCommand : RawPtzCommand
	{
		public RawStopPtzCommand()
		{
		}
	}

	/// <summary>
	/// Move and Zoom carry step amounts, while the StartMove and StartZoom commands below carry
	/// speeds.
	/// </summary>
	public class RawMovePtzCommand : RawPtzCommand
	{
		public int PanStep { get; private set; }
		public int TiltStep { get; private set; }
		public StreamTypes StreamType { get; private set; }
		public RawMovePtzCommand(StreamTypes streamType, int panStep, int tiltStep)
		{
			PanStep = panStep;
			TiltStep = tiltStep;
			StreamType = streamType;
		}
	}

	public class RawZoomPtzCommand : RawPtzCommand
	{
		public int ZoomStep { get; private set; }
		public RawZoomPtzCommand(int zoomStep)
		{
			ZoomStep = zoomStep;
		}
	}

	public class RawStartMovePtzCommand : RawPtzCommand
	{
		public int PanSpeed { get; private set; }
		public int TiltSpeed { get; private set; }
		public StreamTypes StreamType { get; private set; }
		public RawStartMovePtzCommand(StreamTypes streamType, int panSpeed, int tiltSpeed)
		{
			PanSpeed = panSpeed;
			TiltSpeed = tiltSpeed;
			StreamType = streamType;
		}
	}

	public class RawStartZoomPtzCommand : RawPtzCommand
	{
		public int ZoomSpeed { get; private set; }
		public RawStartZoomPtzCommand(int zoomSpeed)
		{
			ZoomSpeed = zoomSpeed;
		}
	}

	/// <summary>
	/// Point and FrameSize are stored as given, and no check requires the point to lie within the
	/// frame size.
	/// </summary>
	public class RawMoveToPtzCommand : RawPtzCommand
	{
		public Point Point { get; private set; }
		public Size FrameSize { get; private set; }
		public StreamTypes StreamType { get; private set; }

		public RawMoveToPtzCommand(StreamTypes streamType, Point point, Size frameSize)
		{
			Point = point;
			FrameSize = frameSize;
			StreamType = streamType;
		}
	}


	/// <summary>
	/// Follows the same pattern as RawMoveToPtzCommand, with a rectangle in place of a point; here
	/// the rect and frame size sit in readonly fields.
	/// </summary>
	public class RawShowRectPtzCommand : RawPtzCommand
	{
		private readonly Rect _rect;
		public Rect Rect
		{
			get { return _rect; }
		}
		private readonly Size _frameSize;
		public Size FrameSize
		{
			get { return _frameSize; }
		}
		public StreamTypes StreamType { get; private set; }

		public RawShowRectPtzCommand(StreamTypes streamType, Rect rect, Size frameSize)
		{
			_rect = rect;
			_frameSize = frameSize;
			StreamType = streamType;
		}
	}


    /// <summary>
    /// Carries no values; the type alone makes the request.
    /// </summary>
    public class RawSetAutoFoucsPtzCommand : RawPtzCommand
    {
        public RawSetAutoFoucsPtzCommand()
        {
        }
    }
    

    public class RawChangeFocusPtzCommand : RawPtzCommand
    {
        public int FocusStep { get; private set; }
        public RawChangeFocusPtzCommand(int focusStep)
        {
            FocusStep = focusStep;
        }
    }

    /// <summary>
    /// Unlike the other PTZ commands, Speed has a public setter, so it can change after
    /// construction.
    /// </summary>
    public class RawStartChangeFocusPtzCommand : RawPtzCommand
    {
        public int Speed { get; set; }
        public RawStartChangeFocusPtzCommand(int speed)
        {
            Speed = speed;
        }
    }

}
