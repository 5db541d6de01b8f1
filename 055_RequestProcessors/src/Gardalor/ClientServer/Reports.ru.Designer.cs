using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Web;
using Logging;

namespace Gardalor.ClientServer
{
    namespace XmlStructures
    {
        /// <summary>
        /// Ѕазовый С# формат представлени¤ информации о состо¤нии камер.
        /// </summary>
        [Serializable]
        [ClientData]
        public class ChannelStatusResponse
        {

            /// <summary>
            /// Ѕыстрый способ вернуть любую структуру с кодом ошибки
            /// </summary>
            static public ChannelStatusResponse Empty
            {
                get
                {
                    return new ChannelStatusResponse();
                }
            }
            /// <summary>
            /// ѕередаваема¤ серверу ошибка, например доступ запрещен; для ChannelStatus не используетс¤ данные
            /// внутри  структуры ChannelStatusResponse
            /// </summary>
            public int ErrorCode = 1;
            /// <summary>
            /// ћассив состо¤ний
            /// </summary>
            [System.Xml.Serialization.XmlArray("Statuses")]
            public System.Collections.Generic.List<ChannelStatus> Statuses = new System.Collections.Generic.List<ChannelStatus>();
            public ChannelStatusResponse()
            {
            }
        }

        /// <summary>
        /// ячейка сохран¤ет состо¤ние камеры(записываетс¤ или нет)
        /// </summary>
        [Serializable]
        [ClientData]
        [System.Xml.Serialization.XmlType("ChannelStatus")]
        public class ChannelStatus
        {
            private Guid _id;

            [System.Xml.Serialization.XmlAttribute("ChannelId")]
            public Guid ChannelId
            {
                get
                {
                    return this._id;
                }
                set
                {
                    this._id = value;
                }
            }

            private bool _isRecording;

            /// <summary>
            /// “екущее состо¤ние записи
            /// </summary>
            [System.Xml.Serialization.XmlAttribute("IsRecording")]
            public bool IsRecording
            {
                get
                {
                    return this._isRecording;
                }
                set
                {
                    this._isRecording = value;
                }
            }

            private bool _isExist;

            /// <summary>
            /// ѕроверка наличи¤ конфига(в некоторых ситуаци¤х создание конфига не случаетс¤)
            /// </summary>
            [System.Xml.Serialization.XmlAttribute("IsExist")]
            public bool IsExist
            {
                get
                {
                    return this._isExist;
                }
                set
                {
                    this._isExist = value;
                }
            }

            private bool _isConError;


            /// <summary>
            /// ѕроверка на наличие ошибок подключени¤
            /// </summary>
            [System.Xml.Serialization.XmlAttribute("IsConError")]
            public bool IsConError
            {
                get
                {
                    return this._isConError;
                }
                set
                {
                    this._isConError = value;
                }
            }

            public ChannelStatus()
            {
            }

            public ChannelStatus(Guid channelId, bool status, bool isConError, bool isExist = true)
            {
                this._id = channelId;
                this._isRecording = status;
                this._isConError = isConError;
                this._isExist = isExist;
            }
        }
    }
}
