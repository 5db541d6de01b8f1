namespace Gardalor
{
    /// <summary>The smart assistant link's debug settings.</summary>
    public partial class DebugParams
    {
        public DebugSmartAssistantParams DebugSmartAssistantParams { get; set; } = new DebugSmartAssistantParams();
    }

    public class DebugSmartAssistantParams
    {
        /// <summary>The smart assistant service's address to use instead of the default one; null: the default.</summary>
        public string WebServiceAddress { get; set; }
    }
}
