/*
 * Registers an unauthenticated handler for crossdomain.xml whose whole behaviour comes from
 * PolicyRequestProcessorBase; it adds no members.
 */
namespace CameraStreamsStatistics
{
    [Gardalor.ClientServer.RawRequestProcessorRegInfoAttribute(NeedAuth = false, NeedLicense = false, RequestName = "crossdomain.xml",
                    RequestProcessorType = typeof(CameraStreamsStatistics.CrossDomainPolicyProcessor))]
    internal class CrossDomainPolicyProcessor : ServerCore.PolicyRequestProcessorBase
    {
    }
}
