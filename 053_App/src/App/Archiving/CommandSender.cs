/*
 * Sends channel commands to one server with fixed URLs and auth info along two paths.
 * GenerateEventCommand instances are queued and drained by a background thread started in the
 * constructor. That thread groups them into one MultipleCommandsRequest per batch of up to 40, or
 * fewer when a TimeHelper check against the last send tick ends the batch early. Every other
 * command is sent as its own request. Both paths run their network calls on the same
 * AsyncExecutor. Errors returned by a request are logged, not thrown to the caller.
 */
extern alias rp055;
namespace App.Archiving {
    using Gardalor.RealTimeFrameProviding;
    using ChannelCommand = rp055::ServerCore.ChannelCommand;
    using GenerateEventCommand = rp055::ServerCore.GenerateEventCommand;
    
    
    internal class CommandSender {
        
        private readonly global::Gardalor.ClientServer.ServerUrls serverUrls;
        
        private global::Gardalor.AuthInfo authInfo;
        
        /// <summary>
        /// One executor serves both the single-command path and the batch path, so requests from
        /// both compete for it.
        /// </summary>
        private readonly global::Gardalor.Util.AsyncExecutor executor = new global::Gardalor.Util.AsyncExecutor("ClientCommandsSender", 4, 256);
        
        /// <summary>
        /// A concurrent queue is needed because QueueCommand runs on callers' threads while
        /// SendLoop dequeues on its own thread.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<GenerateEventCommand> pendingEvents = new System.Collections.Concurrent.ConcurrentQueue<GenerateEventCommand>();

        public CommandSender(global::Gardalor.ClientServer.ServerUrls serverUrls, global::Gardalor.AuthInfo authInfo) {
            this.serverUrls = serverUrls;
            this.authInfo = authInfo;
            // The batching thread starts as soon as the sender exists and runs until its
            // ThreadArgs report cancellation.
            global::Gardalor.Util.ThreadWrapper.Run(new global::Gardalor.Util.ThreadWorkFunc(this.SendLoop), "ClientMultipleCommandsSender", System.Threading.ThreadPriority.BelowNormal, global::Gardalor.Util.ThreadUtils.ThreadMaxStackSize);
        }

        public void QueueCommand(ChannelCommand command) {
            GenerateEventCommand eventCommand = (command as GenerateEventCommand);
            if ((eventCommand != null)) {
                this.pendingEvents.Enqueue(eventCommand);
            }
            else {
                // Non-event commands skip batching: QueueCommand returns at once and the request
                // runs later on the executor.
                this.executor.ExecuteAsync(() => 
                {
                    this.SendSingleCommand(command);
                });
            }
        }

        public void SendSingleCommand(ChannelCommand command) {
            // ExecuteServerCommand reports failure as a returned exception, so this method does
            // not throw for a failed request. Called directly, it blocks the caller until the
            // request ends.
            System.Exception error = ServerRequestHelpers.ServerRequestExecutor.ExecuteServerCommand(new rp055::ServerCore.ChannelCommandRequest { ServerUrls = this.serverUrls, ChannelCommand = command, AuthInfo = this.authInfo });
            if ((error != null)) {
                ServerRequestHelpers.Logger.LogException(error, "Command execution error.");
            }
        }

        private void SendLoop(global::Gardalor.Util.ThreadArgs args) {
            try {
                // lastSendTick is passed by reference to the TimeHelper check, which decides when
                // the current batch must be cut off.
                int lastSendTick = System.Environment.TickCount;
                System.Collections.Generic.Queue<GenerateEventCommand> batch = new System.Collections.Generic.Queue<GenerateEventCommand>();
                while (args.IsNotCanceled) {
                    batch.Clear();
                    // Collection stops on cancellation, on reaching 40 commands, or when the
                    // TimeHelper check on lastSendTick returns true.
                    while ((args.IsNotCanceled 
                                    && ((batch.Count < 40) 
                                    && !AppServices.TimeHelper.xHYMlHla6A(ref lastSendTick, 1000d)))) {
                        GenerateEventCommand eventCommand;
                        if (this.pendingEvents.TryDequeue(out eventCommand)) {
                            batch.Enqueue(eventCommand);
                        }
                        else {
                            // Sleeping 16 ms when the queue is empty keeps the loop from spinning
                            // while waiting for events.
                            System.Threading.Thread.Sleep(16);
                        }
                    }
                    
                    // No request is made for an empty batch, so quiet periods send nothing.
                    if ((0 < batch.Count)) {
                        // The batch is copied into an array because the queue is cleared and
                        // refilled on the next pass while the lambda may run later. Without the
                        // copy, the request could see an emptied or different queue.
                        GenerateEventCommand[] commands = batch.ToArray();
                        this.executor.ExecuteAsync(() => 
                        {
                            System.Exception error = ServerRequestHelpers.ServerRequestExecutor.ExecuteServerCommand(new rp055::ServerCore.MultipleCommandsRequest { ServerUrls = serverUrls, MultipleCommands = new System.Collections.Generic.List<GenerateEventCommand>(commands), AuthInfo = authInfo });
                            if ((error != null)) {
                                ServerRequestHelpers.Logger.LogException(error, "MultiplecommandsRequest execution error.");
                            }
                        });
                    }
                }
            }
            catch (System.Exception ex) {
                // An exception escaping the loop is logged and the thread returns, so batching
                // stops for this sender from then on.
                ServerRequestHelpers.Logger.LogException(ex, "ClientMultipleCommandsSender->WorkFunc");
            }
        }
    }
}
