/*
 * Adapts a camera channel's PTZ control object to the PTZ interfaces. On each connection the base
 * class calls ApplyController, which takes the IParseResultSource stream's parse result as the
 * control, and then StartController. A disconnection calls ReleaseController. Every public method
 * forwards its arguments unchanged to that one object. Most do so through a cast to IPtzExtended
 * made on each call; the absolute, step, patrol and scan methods use IPtzControl directly. No
 * values are checked or converted here.
 */
using System.Drawing;
using Gardalor.IpDevices.PTZ;

namespace Mp4Boxes
{
    internal class PtzController : CameraControllerBase<IParseResultSource>,
        ArchiveReadContext.IPtzControl, ArchiveReadContext.IPtzExtended
    {
        /// <summary>
        /// Held as IPtzControl, but most members cast it to IPtzExtended, so the object must
        /// implement both. A failed cast throws InvalidCastException at that call.
        /// </summary>
        private ArchiveReadContext.IPtzControl ptzControl;

        public PtzController(StreamingChannel channel) : base(channel)
        {
        }

        /// <summary>
        /// The explicit cast throws if the parse result is not an IPtzControl. In that case the
        /// base class logs the error, the field keeps its previous value and StartController does
        /// not run.
        /// </summary>
        protected override void ApplyController(IParseResultSource source)
        {
            ptzControl = (ArchiveReadContext.IPtzControl) source.GetParseResult();
        }

        /// <summary>
        /// Runs right after ApplyController inside the base class's guarded initialization, so its
        /// failures are logged, not thrown.
        /// </summary>
        protected override void StartController()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).Initialize();
        }

        /// <summary>
        /// The base class also runs this after a disconnection and logs its exceptions there. A
        /// direct call passes exceptions to the caller.
        /// </summary>
        public override void ReleaseController()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ReleaseController();
        }

        /// <summary>
        /// Like the members below, it uses the control object stored by the most recent successful
        /// ApplyController.
        /// </summary>
        public PtzCapabilities GetPtzCapabilities()
        {
            return ((ArchiveReadContext.IPtzExtended) ptzControl).GetPtzCapabilities();
        }

        public string[] GetPresets()
        {
            return ((ArchiveReadContext.IPtzExtended) ptzControl).GetPresets();
        }

        /// <summary>
        /// The preset number is passed through as is; this class does not check which values are
        /// valid.
        /// </summary>
        public void GoToPreset(int preset)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).GoToPreset(preset);
        }

        public void StartAutoPan()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).StartAutoPan();
        }

        public void Stop()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).Stop();
        }

        /// <summary>
        /// Speeds are passed through unchanged, with no clamping or validation here.
        /// </summary>
        public void Move(int panSpeed, int tiltSpeed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).Move(panSpeed, tiltSpeed);
        }

        public void MoveRelative(int pan, int tilt)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).MoveRelative(pan, tilt);
        }

        public void SetPanSpeed(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetPanSpeed(speed);
        }

        public void SetTiltSpeed(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetTiltSpeed(speed);
        }

        public void SetZoomSpeed(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetZoomSpeed(speed);
        }

        public void SetFocusSpeed(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetFocusSpeed(speed);
        }

        public double GetPan()
        {
            return ((ArchiveReadContext.IPtzExtended) ptzControl).GetPan();
        }

        public double GetTilt()
        {
            return ((ArchiveReadContext.IPtzExtended) ptzControl).GetTilt();
        }

        public void SetZoom(double zoom)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetZoom(zoom);
        }

        public void ZoomTele()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ZoomTele();
        }

        public void ZoomWide()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ZoomWide();
        }

        /// <summary>
        /// The point and the frame size are passed together, and this class does not scale either
        /// of them.
        /// </summary>
        public void ZoomToPoint(Point point, Size frameSize)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ZoomToPoint(point, frameSize);
        }

        public void ZoomToArea(Rectangle area, Size frameSize)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ZoomToArea(area, frameSize);
        }

        public void AutoFocus()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).AutoFocus();
        }

        public void FocusFar(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).FocusFar(speed);
        }

        public void FocusNear(int speed)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).FocusNear(speed);
        }

        public void SetBrightness(int value)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetBrightness(value);
        }

        public void SetContrast(int value)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetContrast(value);
        }

        public void ResetPosition()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).ResetPosition();
        }

        public void SetSpeedLevel(int level)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetSpeedLevel(level);
        }

        public void SetExposure(int value)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetExposure(value);
        }

        public void SetGain(int value)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetGain(value);
        }

        public void SetSharpness(int value)
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SetSharpness(value);
        }

        public void StartAutoTracking()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).StartAutoTracking();
        }

        public void Calibrate()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).Calibrate();
        }

        public void GoHome()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).GoHome();
        }

        public void SavePosition()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).SavePosition();
        }

        public void LoadPosition()
        {
            ((ArchiveReadContext.IPtzExtended) ptzControl).LoadPosition();
        }

        /// <summary>
        /// From here on, calls use IPtzControl without a cast, so they still work when the object
        /// does not implement IPtzExtended.
        /// </summary>
        public void MoveAbsolute(int pan, int tilt, double zoom)
        {
            ptzControl.MoveAbsolute(pan, tilt, zoom);
        }

        public void MoveRelativeSteps(int pan, int tilt, int zoom)
        {
            ptzControl.MoveRelativeSteps(pan, tilt, zoom);
        }

        public AbsoluteCameraPosition GetAbsolutePosition()
        {
            // Nothing is cached, so each call asks the control object again.
            return ptzControl.GetAbsolutePosition();
        }

        public void StartPatrol()
        {
            ptzControl.StartPatrol();
        }

        public void StopPatrol()
        {
            ptzControl.StopPatrol();
        }

        public void StartScan()
        {
            ptzControl.StartScan();
        }

        public void StopScan()
        {
            ptzControl.StopScan();
        }
    }
}
