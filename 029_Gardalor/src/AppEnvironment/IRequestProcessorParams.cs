using Gardalor.Config;

namespace AppEnvironment
{
    /// <summary>What a request processor is given besides the request: the caller and the kind of network it came over.</summary>
    public interface IRequestProcessorParams
    {
        User User { get; set; }
        NetworkType NetworkType { get; set; }
    }
}
