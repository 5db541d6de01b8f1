/*
 * Status codes a legacy external command can return, with Success at zero.
 */
namespace Gardalor.ClientServer.RawProcessors.ExternalCommands
{
    public enum McOldLegacyStatusCode
    {
        Success,
        UnknownCommand,
        BadRequest,
        InternalError,
        ClientNotFound,
    }
}
