using System;
using AppHost;

namespace PlateRecognition.Server.Calvara.Licensing
{
    [Serializable]
    [Logging.CodeMarker]
    internal class TrialCalvaraLicenseActivationException : CarException
    {
        /// <summary>
        /// These constructors carry message and inner exception straight to CarException.
        /// </summary>
        public TrialCalvaraLicenseActivationException()
            : base()
        {
        }


        public TrialCalvaraLicenseActivationException(string message)
            : base(message)
        {
        }


        public TrialCalvaraLicenseActivationException(
            string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Constructor needed for serialization
        /// when exception propagates from a remoting server to the client.  
        /// </summary>
        protected TrialCalvaraLicenseActivationException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
