/*
 * Trims a dictionary of event descriptions according to a user group's permissions. The
 * constructor indexes every event id under each source id named by an EventSourceAttribute on its
 * event type. ApplyUserGroup then removes events coming from forbidden analytic modules. It also
 * removes mark and episode events when the group lacks archive access. The dictionary passed in is
 * changed in place, so the caller's own instance loses those entries.
 */
namespace App.Archiving {
    using Gardalor.RealTimeFrameProviding;
    
    
    public class EventAccessFilter {
        
        /// <summary>
        /// Maps source id to event ids; an event type carrying several source attributes appears in
        /// several lists.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<System.Guid>> eventsBySource = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<System.Guid>>();
        
        private readonly System.Collections.Generic.Dictionary<System.Guid, EventDescription> descriptions;

        public EventAccessFilter(System.Collections.Generic.Dictionary<System.Guid, EventDescription> descriptions) {
            this.descriptions = descriptions;
            this.IndexEventSources(descriptions);
        }

        public void ApplyUserGroup(global::Gardalor.Config.UserGroup userGroup) {
            this.RemoveForbiddenModuleEvents(userGroup.ForbiddenAnaliticModules);
            this.RemoveArchiveAccessEvents(userGroup);
        }

        private void RemoveForbiddenModuleEvents(System.Collections.Generic.IReadOnlyCollection<System.Guid> forbiddenModules) {
            // An empty forbidden set returns at once, leaving every description in place.
            if (((forbiddenModules.Count == 0) 
                        || (this.descriptions == null))) {
                return;
            }
            
            foreach (System.Guid moduleId in forbiddenModules) {
                System.Collections.Generic.List<System.Guid> eventIds;
                // Forbidden modules with no indexed events are skipped.
                if (this.eventsBySource.TryGetValue(moduleId, out eventIds)) {
                    foreach (System.Guid eventId in eventIds) {
                        // The ContainsKey check means an event listed under two forbidden modules
                        // is removed once and simply skipped the second time.
                        if (this.descriptions.ContainsKey(eventId)) {
                            this.descriptions.Remove(eventId);
                        }
                    }
                }
            }
        }

        private void RemoveArchiveAccessEvents(global::Gardalor.Config.UserGroup userGroup) {
            if (!userGroup.CanAccessArchiveMarks) {
                // Events are keyed by the Type.GUID of their event class, so this lookup finds the
                // mark event only if the dictionary uses the same key.
                System.Guid markEventId = typeof(ArchiveMarkEvent).GUID;
                if (this.descriptions.ContainsKey(markEventId)) {
                    this.descriptions.Remove(markEventId);
                }
            }
            
            if (!userGroup.CanAccessArchiveEpisodes) {
                System.Guid uploadCompletedId = typeof(EpisodeUploadCompletedEvent).GUID;
                System.Guid uploadFailedId = typeof(EpisodeUploadFailedEvent).GUID;
                System.Guid createdId = typeof(EpisodeCreatedEvent).GUID;
                // Dictionary.Remove returns false for a missing key, so these removals need no
                // ContainsKey check.
                this.descriptions.Remove(uploadCompletedId);
                this.descriptions.Remove(uploadFailedId);
                this.descriptions.Remove(createdId);
            }
        }

        private void IndexEventSources(System.Collections.Generic.Dictionary<System.Guid, EventDescription> descriptions) {
            foreach (System.Guid eventId in descriptions.Keys) {
                // The index is built once from the descriptions present at construction; later
                // removals do not update it.
                foreach (System.Attribute attribute in System.Reflection.CustomAttributeExtensions.GetCustomAttributes(descriptions[eventId].EventType, typeof(EventSourceAttribute))) {
                    System.Guid sourceId = ((EventSourceAttribute)attribute).SourceId;
                    if (this.eventsBySource.ContainsKey(sourceId)) {
                        this.eventsBySource[sourceId].Add(eventId);
                    }
                    else {
                        this.eventsBySource.Add(sourceId, new System.Collections.Generic.List<System.Guid>() {
                                    eventId});
                    }
                }
            }
        }
    }
}
