/*
 * Exposes the event descriptions whose first sub-class name is "EventTree.Server". The filter is
 * built lazily on the first TreeEvents call and reused after that.
 */
namespace App.Archiving {
    using Gardalor.RealTimeFrameProviding;
    
    
    public class EventDescriptionIndex {
        
        private readonly System.Lazy<System.Collections.Generic.IEnumerable<EventDescription>> treeEvents;
        
        private readonly System.Collections.Generic.Dictionary<System.Guid, EventDescription> descriptions;

        public EventDescriptionIndex(System.Collections.Generic.Dictionary<System.Guid, EventDescription> descriptions) {
            this.descriptions = descriptions;
            // PublicationOnly lets concurrent first calls each run LoadTreeEvents, but only one
            // result is stored and returned to all callers.
            this.treeEvents = new System.Lazy<System.Collections.Generic.IEnumerable<EventDescription>>(new System.Func<System.Collections.Generic.IEnumerable<EventDescription>>(this.LoadTreeEvents), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.Generic.IEnumerable<EventDescription> TreeEvents() {
            return this.treeEvents.Value;
        }

        private System.Collections.Generic.IEnumerable<EventDescription> LoadTreeEvents() {
            // Where is deferred, so the stored value is re-filtered on each enumeration and
            // reflects later changes to the dictionary.
            return System.Linq.Enumerable.Where(this.descriptions.Values, (EventDescription description) => {
                string subClassName = System.Linq.Enumerable.FirstOrDefault<string>(description.SubClassNames);
                // FirstOrDefault returns null for an empty SubClassNames, so descriptions without
                // a first name are excluded.
                if (string.IsNullOrEmpty(subClassName)) {
                    return false;
                }
                return ("EventTree.Server" == subClassName);
            });
        }
    }
}
