using System;
using Gardalor.Config;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    // The videowall grid commands: registered by name in MobilePushModule and carried out by the
    // operator workstation that shows the monitor (chosen by MonitorId, or by Hostname/ClientLogin
    // and Monitor); the server routes them there and returns the workstation's reply.

    /// <summary>setprofile: shows the view profile ProfileId (a profile as getprofiles lists them).</summary>
    [Serializable]
    public class SetProfileProcessor : ClientSideProcessor
    {
        public Guid ProfileId;

        public override bool ValidateArguments() => ProfileId != Guid.Empty;
    }

    /// <summary>cleargrid: empties every cell of the monitor's grid.</summary>
    [Serializable]
    public class ClearGridProcessor : ClientSideProcessor
    {
    }

    /// <summary>getgrids: the grid types the workstation can show.</summary>
    [Serializable]
    public class GetAvailableGridsProcessor : ClientSideProcessor
    {
    }

    /// <summary>getcurrentgrid: the grid the monitor shows now, its type and cells.</summary>
    [Serializable]
    public class GetGridInfoProcessor : ClientSideProcessor
    {
    }

    /// <summary>setgrid: switches the monitor to the grid type GridType.</summary>
    [Serializable]
    public class SetGridProcessor : ClientSideProcessor
    {
        public GridTypes? GridType;

        public override bool ValidateArguments() => GridType.HasValue;
    }

    /// <summary>setcell: shows camera CameraId in the grid cell at Position (from 0).</summary>
    [Serializable]
    public class SetViewerInCellProcessor : ClientSideProcessor
    {
        public int Position = -1;
        public Guid CameraId;

        public override bool ValidateArguments() => Position >= 0 && CameraId != Guid.Empty;
    }

    /// <summary>clearcell: empties the grid cell at Position (from 0).</summary>
    [Serializable]
    public class RemoveViewerInCellProcessor : ClientSideProcessor
    {
        public int Position = -1;

        public override bool ValidateArguments() => Position >= 0;
    }

    /// <summary>setguardian: turns the monitor's guardian mode on or off (Enabled).</summary>
    [Serializable]
    public class SetGuardianModeProcessor : ClientSideProcessor
    {
        public bool? Enabled;

        public override bool ValidateArguments() => Enabled.HasValue;
    }

    /// <summary>setautoswitchview: runs the auto-switch view AutoSwitchViewId (as getautoswitchviews lists them).</summary>
    [Serializable]
    public class SetAutoSwitchViewProcessor : ClientSideProcessor
    {
        public Guid AutoSwitchViewId;

        public override bool ValidateArguments() => AutoSwitchViewId != Guid.Empty;
    }
}
