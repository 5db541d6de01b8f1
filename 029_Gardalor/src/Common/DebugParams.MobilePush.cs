namespace Gardalor
{
    /// <summary>The mobile push link's debug settings.</summary>
    public partial class DebugParams
    {
        public DebugMobilePushParams DebugMobilePushParams { get; set; } = new DebugMobilePushParams();
    }

    public class DebugMobilePushParams
    {
        /// <summary>The mobile push service's address to use instead of the default one; null: the default.</summary>
        public string WebServiceAddress { get; set; }
    }
}
