namespace NeuralInference {
    /// <summary>
    /// Status code returned with a text pointer owned by the native side. Text is read as UTF-16
    /// chars.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    public struct StatusMessage {
        /// <summary>Код ошибки при обработке запроса.</summary>
        public AnalyseTools.NeuralNetworks.Structures.ProcessStatus Status;

        /// <summary>Строка с сообщением.</summary>
        public unsafe char* Text;
    }
}
