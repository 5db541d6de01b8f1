using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using Logging;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    /// <summary>
    /// A command the server hands to a connected client to carry out there (serialized to it); the
    /// client runs Execute with its own context.
    /// </summary>
    [Serializable]
    [ClientData]
    public abstract class ClientSideProcessor
    {
        /// <summary>Whether the client sends back the result.</summary>
        public virtual bool HasResponse => false;

        public object Execute(ClientProcessorExecContext context)
        {
            return ExecuteInternal(context);
        }

        protected abstract object ExecuteInternal(ClientProcessorExecContext context);
    }

    /// <summary>What a client-side processor can do on the client.</summary>
    public abstract class ClientProcessorExecContext
    {
        public abstract void SendMessage(ServerCore.Message message);

        public abstract void ConfirmMessage(Guid messageId, Guid receiverId);
    }
}
