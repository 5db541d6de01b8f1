/*
 * Routes channel commands to servers. Camera commands go to IpDeviceCommandsService. All other
 * commands are split by the server that owns each channel and sent through one CommandSender per
 * server id. Senders are held in a static, lock-guarded dictionary, so every processor instance
 * shares them, along with each sender's batching thread. SwitchManualRecCommand is also sent to a
 * channel's reserving server when one is found. The queued flag picks CommandSender's queue and
 * executor path or a synchronous send on the calling thread.
 */
extern alias rp055;
extern alias gw036;
namespace App.Archiving {
    using Gardalor.Config;
    using ChannelCommand = rp055::ServerCore.ChannelCommand;
    using SwitchManualRecCommand = gw036::Gardalor.RealTimeFrameProviding.SwitchManualRecCommand;
    using Gardalor.RealTimeFrameProviding;
    
    
    public class ServerCommandProcessor : CommandProcessor {
        
        /// <summary>
        /// Senders are never removed, and each keeps the URLs and auth info it was created with,
        /// even if later calls would resolve different URLs.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<System.Guid, CommandSender> senders = new System.Collections.Generic.Dictionary<System.Guid, CommandSender>();
        
        private static readonly object sendersLock = new object();
        
        private readonly global::Gardalor.AuthInfo authInfo;
        
        private readonly global::Gardalor.Config.ConfigProviding.IServerForChannelResolver serverResolver;

        public ServerCommandProcessor(global::Gardalor.AuthInfo authInfo, global::Gardalor.Config.ConfigProviding.IServerForChannelResolver serverResolver) {
            this.authInfo = authInfo;
            this.serverResolver = serverResolver;
        }

        public override void ExecCommand(ChannelCommand command, bool queued = true) {
            if ((command as CameraCommand) != null) {
                this.IpDeviceCommandsService.ExecCameraCommand((command as CameraCommand));
            }
            else {
                this.RouteCommandByServer(command, queued);
            }
        }

        protected void RouteCommandByServer(ChannelCommand command, bool queued) {
            // Capacity is sized by channel count because at most one entry per channel's server,
            // plus reserving servers, is added.
            System.Collections.Generic.Dictionary<System.Guid, ChannelCommand> commandsByServer = new System.Collections.Generic.Dictionary<System.Guid, ChannelCommand>(command.ChannelIds.Count);

            if ((command.ChannelIds.Count == 1)) {
                SecServer server = this.serverResolver.FindServerByChannel(command.ChannelId);
                if ((command as SwitchManualRecCommand) != null) {
                    SecServer reservingServer = this.serverResolver.FindReservingServerByChannel(command.ChannelId);
                    if ((reservingServer != null)) {
                        // The reserving server receives the same command instance as the owning
                        // server, not a copy.
                        commandsByServer.Add(reservingServer.Id, command);
                    }

                }

                commandsByServer.Add(server.Id, command);
            }
            else {
                for (int i = 0; (i < command.ChannelIds.Count); i++) {
                    System.Guid channelId = command.ChannelIds[i];
                    SecServer server = this.serverResolver.FindServerByChannel(channelId);
                    ChannelCommand serverCommand;
                    if (!commandsByServer.TryGetValue(server.Id, out serverCommand)) {
                        // A deep clone per owning server lets ChannelIds be rewritten without
                        // touching the original. Example: channels A and B on S1 and C on S2 give
                        // S1 a clone with [A, B] and S2 a clone with [C].
                        serverCommand = Utilities.CloneHelper.DeepClone<ChannelCommand>(command);
                        serverCommand.ChannelIds.Clear();
                        serverCommand.ChannelIds.Add(channelId);
                        commandsByServer.Add(server.Id, serverCommand);

                        // The reserving server only gets an entry for the first channel seen on
                        // each owning server. It is skipped if that reserving server already has an
                        // entry.
                        if ((command as SwitchManualRecCommand) != null) {
                            SecServer reservingServer = this.serverResolver.FindReservingServerByChannel(channelId);
                            if ((reservingServer != null) && !commandsByServer.ContainsKey(reservingServer.Id)) {
                                // The reserving server receives the original command with its full
                                // ChannelIds list rather than a per-server clone.
                                commandsByServer.Add(reservingServer.Id, command);
                            }
                        }
                    }
                    else {
                        serverCommand.ChannelIds.Add(channelId);
                    }
                }
            }

            this.SendToServers(commandsByServer, queued);
        }

        private void SendToServers(System.Collections.Generic.Dictionary<System.Guid, ChannelCommand> commandsByServer, bool queued) {
            foreach (System.Collections.Generic.KeyValuePair<System.Guid, ChannelCommand> pair in commandsByServer) {
                System.Guid serverId = pair.Key;
                ChannelCommand command = pair.Value;
                SecServer server = this.serverResolver.FindServer(serverId);
                // Server ids that FindServer cannot resolve are skipped without an error.
                if ((server != null)) {
                    // Protocol and URLs are resolved on every call but only matter when a new
                    // sender is created.
                    global::Gardalor.Network.NetworkProtocol protocol = AppServices.AppSession.GetNetworkProtocol();
                    global::Gardalor.ClientServer.ServerUrls serverUrls = server.GetServerUrls(protocol);
                    CommandSender sender;
                    // The lock covers lookup and creation only; the send itself happens outside
                    // it.
                    lock (ServerCommandProcessor.sendersLock) {
                        if (!ServerCommandProcessor.senders.TryGetValue(server.Id, out sender)) {
                            sender = new CommandSender(serverUrls, this.authInfo);
                            ServerCommandProcessor.senders.Add(server.Id, sender);
                        }
                    }

                    if (queued) {
                        sender.QueueCommand(command);
                    }
                    else {
                        sender.SendSingleCommand(command);
                    }
                }
            }
        }
    }
}
