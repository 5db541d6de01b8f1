namespace AnalyseTools.NeuralNetworks.Invokers.DeviceQueue
{
    public enum DeviceType
    {
        /// <summary>
        /// CPU is zero, so an unset value means CPU.
        /// </summary>
        CPU = 0,
        GPU = 1,
        // The inference accelerator the safety-gear analyst (007) asks for.
        Ism = 2
    }
}
