using System;
using Gardalor;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Logging;
using ServerCore;

namespace Gardalor.ClientServer.Messenger
{
    /// <summary>
    /// Обработчик подтверждения получения сообщения
    /// </summary>
    [Serializable]
    [ClientData]
    public class ConfirmMessageCommandProcessor : ClientSideProcessor
    {
        /// <summary>
        /// Идентификатор сообщения
        /// </summary>
        public Guid MessageId { get; set; }

        /// <summary>
        /// Требуется ответ
        /// </summary>
        public override bool HasResponse => true;

        /// <summary>
        /// The receiver confirming the message; an unset value arrives as Guid.Empty and is passed
        /// on unchanged.
        /// </summary>
        public Guid ReceiverId { get; set; }
        /// <summary>
        /// Результат выполнения команды
        /// </summary>
        protected override object ExecuteInternal(ClientProcessorExecContext clientProcessorExecContext)
        {
            // Always returns null, so the reply only tells the client the command ran.
            clientProcessorExecContext.ConfirmMessage(MessageId,ReceiverId);
            return null;
        }
    }
}
