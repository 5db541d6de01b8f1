// The server status the raw processors read is the running server's core (029 AppServices.IServerCore, implemented by the server).
global using IServerStatusService = AppServices.IServerCore;
