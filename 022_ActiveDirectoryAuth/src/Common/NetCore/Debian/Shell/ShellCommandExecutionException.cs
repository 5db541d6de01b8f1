/*
 * Exception type that ShellRunner throws when a command times out or exits with a non-zero code.
 */
using System;
using System.Runtime.Serialization;

namespace Common.NetCore.Debian.Shell
{
    [Serializable]
    internal class ShellCommandExecutionException: ApplicationException
    {
        public ShellCommandExecutionException(string message) : base(message)
        {
        }

        public ShellCommandExecutionException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the exception be rebuilt from serialized data.
        /// </summary>
        protected ShellCommandExecutionException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
