namespace Logging
{
    /// <summary>Kind of client program on a connection.</summary>
    public enum ClientType
    {
        few = 0,
        Console = 1,
        VideowallConsole = 2,
        ConsoleWeb = 3,
        CoreWeb = 4,
        RemoteViewer = 5,
        SentryEye = 6,
        Mobile = 7,
    }
}
