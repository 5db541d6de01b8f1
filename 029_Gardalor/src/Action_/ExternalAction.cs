/*
 * Serializable abstract base for actions: subclasses supply Run, Description and IsConfigurated.
 * The host and both callback delegates are marked NonSerialized, so after deserialization they are
 * null until Initialize runs and the owner assigns the delegates again.
 */
using System;
using System.Security.Permissions;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Action_
{    
    [Serializable]
    [SerializationMarker]
    public abstract class ExternalAction : IAction
    {
        [NonSerialized]
        protected IActionHost ActionHost;

        [NonSerialized]
        public ExecuteCommandDelegate ExecuteCommand;

        [NonSerialized]
        public GenerateEventDelegate GenerateEvent;

        public abstract bool IsConfigurated { get; }

        public abstract string Description { get; }

        public abstract void Run(RawEvent rawEvent);

        /// <summary>
        /// Overrides should call this base method so that ActionHost is set.
        /// </summary>
        public virtual void Initialize(IActionHost host)
        {
            ActionHost = host;
        }

        public virtual bool IsChannelIndependent => true;
    }
}
