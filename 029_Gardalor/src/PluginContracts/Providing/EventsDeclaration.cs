using System;
using System.Collections.Generic;

namespace MelteRo.Providing
{
    /// <summary>
    /// The event types registered by plug-ins, as the server declares them to a session.
    /// </summary>
    public class EventsDeclaration
    {
        public EventsDeclaration(IEnumerable<Type> eventTypes)
        {
            EventTypes = new List<Type>(eventTypes);
        }

        public List<Type> EventTypes { get; }
    }
}
