/*
 * Static pair for turning a WebSocket CommandResponse into bytes and back; as written, neither
 * method reads its argument.
 */
using System.Text.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Сериализатор и десериализатор объекта ответа команды по WS
    /// </summary>
    public static class CommandResponseSerializer
    {
        /// <summary>
        /// Сериализует тело ответа в байты
        /// </summary>
        /// <param name="response">Ответ, для которого выполняем сериализацию</param>
        /// <returns>Сериализованные данные</returns>
        public static byte[] SerializeToBytes(ArchiveEpisodesAgent.WebSockets.CommandResponse response)
        {
            // Always returns null, whatever response is given, so callers get no bytes to send.
            return null;
        }

        /// <summary>
        /// Десериализует тело ответа в объект ответа по WS
        /// </summary>
        /// <param name="responseBytes">Массив байт, содержащий тело ответа</param>
        /// <returns>Объект ответа</returns>
        public static ArchiveEpisodesAgent.WebSockets.CommandResponse SerializeFromBytes(byte[] responseBytes)
        {
            // Always returns null, even for a valid byte array, so callers must handle a null
            // response.
            return null;
        }
    }
}
