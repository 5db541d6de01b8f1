/*
 * Holds one notification: the type, initiator and title are fixed when it is constructed, while
 * the description can be replaced later through SetDescription.
 */
using Gardalor.ClientServer.Config;

namespace App.Archiving
{
    public class NotificationMessage
    {
        private readonly NotificationType _notificationType;
        private readonly NotificationInitiatorType _initiatorType;
        private readonly string _title;
        private string _description;

        /// <summary>
        /// Uses an empty title for notifications that have only a description.
        /// </summary>
        public NotificationMessage(NotificationType notificationType, NotificationInitiatorType initiatorType, string description)
            : this(notificationType, initiatorType, string.Empty, description)
        {
        }

        public NotificationMessage(NotificationType notificationType, NotificationInitiatorType initiatorType,
            string title, string description)
        {
            _notificationType = notificationType;
            _initiatorType = initiatorType;
            // Goes through SetDescription, so any later change to that setter also applies here.
            SetDescription(description);
            _title = title;
        }

        public NotificationType GetNotificationType()
        {
            return _notificationType;
        }

        public NotificationInitiatorType GetInitiatorType()
        {
            return _initiatorType;
        }

        public string GetTitle()
        {
            return _title;
        }

        public string GetDescription()
        {
            return _description;
        }

        /// <summary>
        /// The only mutable field; the value is stored as given, including null.
        /// </summary>
        public void SetDescription(string description)
        {
            _description = description;
        }
    }
}
