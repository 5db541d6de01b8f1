using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// A plan's layout as the config keeps it: the cameras placed on the plan, each with its field of view.
    /// </summary>
    public partial class Plan
    {
        public List<PlanCamera> cameras = new List<PlanCamera>();
    }
}

namespace Gardalor.Config
{
    /// <summary>
    /// A camera placed on a plan: its channel and the part of the plan its picture covers.
    /// </summary>
    [Serializable]
    public class PlanCamera
    {
        public Guid channel_id;

        public CameraFieldOfView CameraFieldOfView;
    }

    /// <summary>
    /// The quadrilateral a camera's picture covers on the plan, in plan pixels; shown on the plan or not.
    /// </summary>
    [Serializable]
    public class CameraFieldOfView
    {
        public System.Windows.Point TopLeftPoint;
        public System.Windows.Point TopRightPoint;
        public System.Windows.Point BottomRightPoint;
        public System.Windows.Point BottomLeftPoint;
        public bool IsVisible;
    }
}
