/*
 * Byte-sized watchdog command codes; Stop through GetResetStatus take 0x02 to 0x05.
 */
namespace MelteRo.Watchdog
{
    public enum WatchdogCommandType : byte
    {
        Alive = 0x01,
        Stop,
        Reset,
        GetInfo,
        GetResetStatus,
        Error = 0xFF
    }
}
