using System;

namespace AnalyseTools.Exceptions
{
    /// <summary> Exception when failed loading neural network library </summary>
    [Serializable]
    [ImageTypes.DiagnosticInfo]
    public class NeuralNetworkLibraryLoadException : Exception
    {
        /// <summary>  Initializes a new instance of the <see cref="NeuralNetworkLibraryLoadException" /> class.  </summary>
        public NeuralNetworkLibraryLoadException() { }

        /// <summary> Initializes a new instance of the <see cref="NeuralNetworkLibraryLoadException" /> class with a given message.  </summary>
        /// <param name="message"> Exception message </param>
        public NeuralNetworkLibraryLoadException(string message) : base(message) { }

        /// <summary>  Initializes a new instance of the <see cref="NeuralNetworkLibraryLoadException" /> class with a given message and inner
        ///            exception.   </summary>
        /// <param name="message"> Exception message </param>
        /// <param name="inner">   Inner exception </param>
        public NeuralNetworkLibraryLoadException(string message, Exception inner) : base(message, inner) { }
    }
}
