namespace ServerCore
{
    /// <summary>WebSocket close codes (RFC 6455 numbers) and the server's own reasons.</summary>
    public enum WebSocketCloseStatusExtension
    {
        NormalClosure = 1000,
        EndpointUnavailable = 1001,
        ProtocolError = 1002,
        InvalidMessageType = 1003,
        Empty = 1005,
        InvalidPayloadData = 1007,
        PolicyViolation = 1008,
        MessageTooBig = 1009,
        MandatoryExtension = 1010,
        INTERNAL_SERVER_ERROR_1011 = 1011,
        PeersDisabled = 4000
    }
}
