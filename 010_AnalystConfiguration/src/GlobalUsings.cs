// The server status the raw processors read is the running server's core (029 AppServices.IServerCore, implemented by the server).
global using IServerStatusService = AppServices.IServerCore;
// The monitoring report's login/password envelope is the one the monitoring agent sends too (029 SylaFen.Json.SerializedDataWithAuth).
global using SylaFen.Json;
