/*
 * Links the global event feeds of every InfoChannel to system-event subscribers and forwards core
 * events through a SystemEventSender. On each subscription change, every channel is given the
 * combined selection of all subscribers. Handlers are attached on subscribe and detached only once
 * no subscribers remain.
 */
namespace App.Archiving {
    using Gardalor.RealTimeFrameProviding;
    
    
    public class SystemEventsChannel : RealTimeSystemEventsChannel, IRealTimeEventsSink, IRealTimeSystemEventsChannel {
        
        private readonly SystemEventSender eventSender;

        public SystemEventsChannel(IServerUrlSource urlSource) {
            this.eventSender = new SystemEventSender(urlSource);
        }

        public void OnCoreEvent(CoreEvent coreEvent) {
            // Events are only queued here; the sender delivers them later, so this call does not
            // wait for the server.
            this.eventSender.QueueEvent(coreEvent);
        }

        protected override void OnSubscribtionChanged(bool subscribed) {
            // Only instances existing at the moment of the change are updated.
            foreach (InfoChannel channel in InfoChannel.GetAllInstances()) {
                channel.SetAvailableSystemEvents(base.SelectedItemsForAllSubscribers);
                if (subscribed) {
                    // Removing before adding keeps a single handler registration when subscribe
                    // fires repeatedly.
                    channel.GlobalChannelEvent -= new NewChannelEventEventHandler(this.OnGlobalChannelEvent);
                    channel.GlobalChannelEvent += new NewChannelEventEventHandler(this.OnGlobalChannelEvent);
                    continue;
                }
                
                if ((base.SystemEventsSubscribersMap.Count == 0)) {
                    channel.GlobalChannelEvent -= new NewChannelEventEventHandler(this.OnGlobalChannelEvent);
                }
            }
        }

        private void OnGlobalChannelEvent(object sender, NewChannelEventEventArgs e) {
            base.DistributeSystemEvent(sender, e);
        }
    }
}
