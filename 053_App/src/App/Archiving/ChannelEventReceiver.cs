/*
 * Bridges one channel's InfoChannel instance to this receiver's event stream. When that instance
 * is neither running nor installing, the reserving instance for the channel is used as well. Start
 * attaches the handlers, registers a subscription for the current event types and fires a
 * synthetic connection-state event. Stop detaches from both the primary and the reserving instance
 * before the base stops. Channel events are forwarded only when they carry this receiver's channel
 * id. Connect and disconnect notifications become connection-state events, and a disconnect also
 * attaches the reserving instance when one exists.
 */
namespace App.Archiving {
    using Gardalor.RealTimeFrameProviding;
    
    
    public class ChannelEventReceiver : EventReceiver {
        
        private readonly bool isSecondary;

        public ChannelEventReceiver(System.Guid channelId, bool isSecondary = false) : 
                base(channelId) {
            this.isSecondary = isSecondary;
        }

        public override void ApplyChannelEventTypes(ChannelEventTypes eventTypes) {
            // Returning early when the types are unchanged keeps a second identical subscription
            // from being added to the channel.
            if ((this.ReceivingChannelEventTypes == eventTypes)) {
                return;
            }
            
            base.ApplyChannelEventTypes(eventTypes);
            // The new subscription goes only to the primary instance; a reserving instance
            // attached earlier keeps the types it was given in Attach.
            InfoChannel.GetInstanceByChannel(this.ChannelId).AddSubscription(new ChannelEventSubscription(this.ChannelId, eventTypes));
        }

        public override void Start() {
            // Start is idempotent: a second call while active neither reattaches nor fires another
            // connection-state event.
            if (this.Active) {
                return;
            }
            
            base.Start();
            InfoChannel channel = InfoChannel.GetInstanceByChannel(this.ChannelId);
            this.Attach(channel);
            // The reserving instance is attached only as a fallback: if the primary is running or
            // installing, only the primary is attached.
            if ((!channel.IsRunning 
                        && !channel.IsInstalling)) {
                InfoChannel reservingChannel = InfoChannel.GetReservingInstanceByChannel(this.ChannelId);
                if ((reservingChannel != null)) {
                    this.Attach(reservingChannel);
                }
            }
        }

        private void Attach(InfoChannel channel) {
            // Removing each handler before adding it leaves exactly one registration. Attach can
            // run twice for the same instance, for example from Start and later from
            // OnDisconnected, without events being delivered twice.
            channel.ChannelEvent -= new NewChannelEventEventHandler(this.OnChannelEvent);
            channel.ChannelEvent += new NewChannelEventEventHandler(this.OnChannelEvent);
            channel.Disconnected -= new System.EventHandler(this.OnDisconnected);
            channel.Disconnected += new System.EventHandler(this.OnDisconnected);
            channel.Connected -= new System.EventHandler(this.OnConnected);
            channel.Connected += new System.EventHandler(this.OnConnected);
            // The subscription uses ReceivingChannelEventTypes as it stands at attach time.
            channel.AddSubscription(new ChannelEventSubscription(this.ChannelId, this.ReceivingChannelEventTypes));
            EventInitiator initiator = SystemInitiators.FromType(global::Gardalor.SystemInitiatorTypes.SimpleManaged);
            bool isInstalling = channel.IsInstalling;
            // State mapping: not running and not installing fires NoInfoChannelConnection. Running
            // fires an established event with IsJustStarted false. Installing fires one with
            // IsJustStarted true.
            if ((!channel.IsRunning 
                        && !isInstalling)) {
                NoInfoChannelConnection noConnection = new NoInfoChannelConnection();
                CoreEvent noConnectionEvent = CoreEvent.CreateChannelEvent(this.ChannelId, noConnection, initiator);
                this.FireChannelEvent(noConnectionEvent);
                return;
            }
            
            EstablishedInfoChannelConnectionEvent established = new EstablishedInfoChannelConnectionEvent();
            established.IsJustStarted = isInstalling;
            CoreEvent establishedEvent = CoreEvent.CreateChannelEvent(this.ChannelId, established, initiator);
            this.FireChannelEvent(establishedEvent);
        }

        public override void Stop() {
            if (!this.Active) {
                return;
            }
            
            InfoChannel channel = InfoChannel.GetInstanceByChannel(this.ChannelId);
            this.Detach(channel);
            InfoChannel reservingChannel = InfoChannel.GetReservingInstanceByChannel(this.ChannelId);
            if ((reservingChannel != null)) {
                this.Detach(reservingChannel);
            }
            
            base.Stop();
        }

        private void Detach(InfoChannel channel) {
            // Removal names ChannelEventTypes.All rather than the types that were applied, so the
            // subscription is dropped whatever types it was added with.
            channel.RemoveSubscription(new ChannelEventSubscription(this.ChannelId, ChannelEventTypes.All));
            channel.Disconnected -= new System.EventHandler(this.OnDisconnected);
            channel.Connected -= new System.EventHandler(this.OnConnected);
            channel.ChannelEvent -= new NewChannelEventEventHandler(this.OnChannelEvent);
        }

        private void FireChannelEvent(CoreEvent coreEvent) {
            base.FireEvent(new NewChannelEventEventArgs(coreEvent, System.Guid.Empty));
        }

        private void OnConnected(object sender, System.EventArgs e) {
            CoreEvent coreEvent = CoreEvent.CreateChannelEvent(this.ChannelId, new EstablishedInfoChannelConnectionEvent(), SystemInitiators.FromType(global::Gardalor.SystemInitiatorTypes.SimpleManaged));
            this.FireChannelEvent(coreEvent);
        }

        private void OnDisconnected(object sender, System.EventArgs e) {
            CoreEvent coreEvent = CoreEvent.CreateChannelEvent(this.ChannelId, new NoInfoChannelConnection(), SystemInitiators.FromType(global::Gardalor.SystemInitiatorTypes.SimpleManaged));
            this.FireChannelEvent(coreEvent);
            InfoChannel reservingChannel = InfoChannel.GetReservingInstanceByChannel(this.ChannelId);
            if ((reservingChannel != null)) {
                // Attach fires its own state event, so a disconnect with a reserving instance
                // yields NoInfoChannelConnection followed by that instance's state.
                this.Attach(reservingChannel);
            }
        }

        private void OnChannelEvent(object sender, NewChannelEventEventArgs e) {
            // Events whose ChannelId differs from this receiver's channel are dropped instead of
            // forwarded.
            if ((e.ChEvent.ChannelId == this.ChannelId)) {
                base.FireEvent(e);
            }
        }
    }
}
