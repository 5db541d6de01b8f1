namespace Gardalor.HttpApi
{
    public enum HttpEventAvailabilityMode
    {
    }
}
