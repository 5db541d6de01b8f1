using System;
using Gardalor;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Logging;
using ServerCore;

namespace Gardalor.ClientServer.Messenger
{
    /// <summary>
    /// Обработчик отправки сообщения
    /// </summary>
    [Serializable]
    [ClientData]
    public class SendMessageCommandProcessor : ClientSideProcessor
    {
        /// <summary>
        /// Сообщение
        /// </summary>
        public Message Message { get; set; }

        /// <summary>
        /// Требуется ответ
        /// </summary>
        public override bool HasResponse => true;

        /// <summary>
        /// Результат выполнения команды
        /// </summary>
        protected override object ExecuteInternal(ClientProcessorExecContext clientProcessorExecContext)
        {
            // Message is passed as received; a missing message is not checked here. The reply
            // carries no data.
            clientProcessorExecContext.SendMessage(this.Message);
            return null;
        }
    }
}
