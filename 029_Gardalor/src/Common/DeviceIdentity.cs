/*
 * Abstract contract for an identity that exposes an id, a name and a description.
 */
namespace Gardalor.Common
{
    public abstract class DeviceIdentity
    {
        public abstract System.Guid GetId();

        public abstract string GetName();
        
        public abstract string GetDescription();
    }
}
