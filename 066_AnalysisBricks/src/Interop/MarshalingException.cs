using System;

namespace Analysis.Bricks.Interop
{
    #region Exceptions

    /// <summary>
    /// Raised when data exchanged with native code does not match the expected structure.
    /// </summary>
    public class MarshalingException : Exception
    {
        /// <summary>
        /// Every message is prefixed so marshaling faults can be told apart from other errors.
        /// </summary>
        public MarshalingException(String message) : base("Analysis System data marshaling error: " + message) { }
    }

    #endregion
}
