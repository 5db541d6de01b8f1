namespace MacroscopSdk
{
    public partial class BackgroundTaskContext
    {
        /// <summary>The running server the function is configured on (null outside a server).</summary>
        public Gardalor.PluginHosting.ServerPluginContext Server { get; set; }
    }
}
