// The server status the raw processors read is the running server's core (029 AppServices.IServerCore, implemented by the server).
global using IServerStatusService = AppServices.IServerCore;
// 029 now also declares Gardalor.SystemInitiatorTypes (without External, RemoteStorageServer, Default, asked of its owner): until it has them, 010 reads its own.
global using SystemInitiatorTypes = AppEnvironment.SystemInitiatorTypes;
