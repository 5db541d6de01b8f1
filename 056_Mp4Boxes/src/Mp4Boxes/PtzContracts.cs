using System;
using System.Drawing;
using Gardalor.IpDevices.PTZ;

namespace Mp4Boxes
{
    /// <summary>The PTZ commands a camera driver gives the server: absolute and step moves, position, patrol and scan.</summary>
    public interface IPtzControl
    {
        void MoveAbsolute(int pan, int tilt, double zoom);

        void MoveRelativeSteps(int pan, int tilt, int zoom);

        AbsoluteCameraPosition GetAbsolutePosition();

        void StartPatrol();

        void StopPatrol();

        void StartScan();

        void StopScan();
    }

    /// <summary>The PTZ commands of a channel: moves at speed, zoom, focus, presets and picture settings.</summary>
    public interface IPtzExtended
    {
        void Initialize();

        void ReleaseController();

        PtzCapabilities GetPtzCapabilities();

        string[] GetPresets();

        void GoToPreset(int preset);

        void StartAutoPan();

        void Stop();

        void Move(int panSpeed, int tiltSpeed);

        void MoveRelative(int pan, int tilt);

        void SetPanSpeed(int speed);

        void SetTiltSpeed(int speed);

        void SetZoomSpeed(int speed);

        void SetFocusSpeed(int speed);

        double GetPan();

        double GetTilt();

        void SetZoom(double zoom);

        void ZoomTele();

        void ZoomWide();

        void ZoomToPoint(Point point, Size frameSize);

        void ZoomToArea(Rectangle area, Size frameSize);

        void AutoFocus();

        void FocusFar(int speed);

        void FocusNear(int speed);

        void SetBrightness(int value);

        void SetContrast(int value);

        void ResetPosition();

        void SetSpeedLevel(int level);

        void SetExposure(int value);

        void SetGain(int value);

        void SetSharpness(int value);

        void StartAutoTracking();

        void Calibrate();

        void GoHome();

        void SavePosition();

        void LoadPosition();
    }

    /// <summary>
    /// The channel's PTZ commands as a driver's own members: a signed speed starts a move (0 stops it),
    /// presets and capabilities come from the driver's lists; what a driver has no member for is not supported.
    /// </summary>
    public abstract partial class PtzDeviceBase
    {
        void IPtzControl.MoveAbsolute(int pan, int tilt, double zoom) => SetPanTiltZoom(pan, tilt, (int)zoom);

        void IPtzControl.MoveRelativeSteps(int pan, int tilt, int zoom) => MoveRelative(pan, tilt, zoom);

        void IPtzControl.StartPatrol() => StartTour();

        void IPtzControl.StopPatrol() => StopTour();

        void IPtzControl.StartScan() => throw new NotSupportedException();

        void IPtzControl.StopScan() => throw new NotSupportedException();

        void IPtzExtended.ReleaseController() => Shutdown();

        PtzCapabilities IPtzExtended.GetPtzCapabilities() => GetCapabilities();

        string[] IPtzExtended.GetPresets() => ListPresets();

        void IPtzExtended.StartAutoPan() => throw new NotSupportedException();

        void IPtzExtended.Move(int panSpeed, int tiltSpeed) => StartPanTilt(panSpeed, tiltSpeed);

        void IPtzExtended.MoveRelative(int pan, int tilt) => MoveRelative(pan, tilt, 0);

        void IPtzExtended.SetTiltSpeed(int speed) => SetPanTiltSpeed(0, speed);

        void IPtzExtended.SetZoomSpeed(int speed) => StartZoom(speed);

        void IPtzExtended.SetFocusSpeed(int speed) => StartFocus(speed);

        void IPtzExtended.SetZoom(double zoom) => SetZoomLevel(zoom);

        void IPtzExtended.ZoomToPoint(Point point, Size frameSize) => CenterOnPoint(point, frameSize);

        void IPtzExtended.ZoomToArea(Rectangle area, Size frameSize) => ZoomToRectangle(area, frameSize);

        void IPtzExtended.SetBrightness(int value) => SetBacklight(value);

        void IPtzExtended.SetContrast(int value) => throw new NotSupportedException();

        void IPtzExtended.ResetPosition() => ResetPanTilt();

        void IPtzExtended.SetSpeedLevel(int level) => SetSpeed(level);

        void IPtzExtended.SetGain(int value) => throw new NotSupportedException();

        void IPtzExtended.SetSharpness(int value) => throw new NotSupportedException();

        void IPtzExtended.StartAutoTracking() => throw new NotSupportedException();

        void IPtzExtended.GoHome() => PositionToCenterfunction();

        void IPtzExtended.SavePosition() => SaveSettings();

        void IPtzExtended.LoadPosition() => LoadSettings();
    }
}
