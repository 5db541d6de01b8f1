using System;

namespace Gardalor.CloudIntegration
{
    /// <summary>Connection of the system to the cloud service; empty until the system is connected.</summary>
    [Serializable]
    public class CloudSettings
    {
    }
}
