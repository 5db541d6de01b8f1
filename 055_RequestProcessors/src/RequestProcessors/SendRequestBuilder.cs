/*
 * Builds the XML body of one notification request: a root element chosen by the device's OS, the
 * device and sender fields, and a Messages element with one Message child per message. The
 * constructor only stores its arguments; BuildXml builds a fresh document on each call and returns
 * its OuterXml. While writing each message it shortens InitiatorName, ChannelName and
 * MessageToSend on the message objects themselves, so those changes outlive the call.
 */
using System.Collections.Generic;
using System.Xml;
using Gardalor;
using Gardalor.MobilePush;
using System;

using MobilePushOs = ServerCore.MobilePushOs;
namespace RequestProcessors
{
    /// <summary>
    /// this is the class for mobile push messages serialization
    /// </summary>
    public class SendRequestBuilder
    {
        #region public methods

        public SendRequestBuilder(string senderGuid, string brand, MobilePushDeviceInfo deviceInfo, IEnumerable<MobilePushMessage> messages)
        {
            m_messages = messages;
            m_id = senderGuid;
            m_brand = brand;
            m_deviceInfo = deviceInfo;
        }

        public string BuildXml()
        {
            return ConvertToXml().OuterXml;
        }

        #endregion

        #region

        /// <summary>
        /// Setting InnerText makes XmlDocument escape characters such as &lt; and &amp;, so the
        /// text needs no escaping beforehand.
        /// </summary>
        private void AddChildToNode(string tagName, string innerText, XmlDocument document, XmlNode parent)
        {
            XmlElement messageAppleElement = document.CreateElement(tagName);
            messageAppleElement.InnerText = innerText;
            parent.AppendChild(messageAppleElement);
        }

        private void AddMessage(MobilePushMessage message, XmlDocument document, XmlNode parent)
        {
            // InitiatorName is written before the length check below, so the XML carries it in
            // full while only the object keeps the shortened value.
            AddChildToNode("InitiatorName", message.InitiatorName, document, parent);
            AddChildToNode("EventType", message.EventType, document, parent);
            AddChildToNode("ServerId", message.ServerId, document, parent);
            AddChildToNode("ChannelId", message.ChannelId, document, parent);
            // Values longer than the limit are cut to one less than it: a 25-character name
            // becomes its first 19 characters, while a 20-character one stays; text over 172
            // characters becomes 171.
            if (message.InitiatorName.Length > 20)
            {
                message.InitiatorName = message.InitiatorName.Substring(0,19);
            }
            if (message.ChannelName.Length > 20)
            {
                message.ChannelName = message.ChannelName.Substring(0, 19);
            }
            if (message.MessageToSend.Length > 172)
            {
                message.MessageToSend = message.MessageToSend.Substring(0, 171);
            }

            AddChildToNode("MessageText", message.MessageToSend, document, parent);
            AddChildToNode("ChannelName", message.ChannelName, document, parent);
            // ToBinary packs the ticks and the Kind into one 64-bit value, written here as a
            // decimal string.
            AddChildToNode("DateTime", message.DateTime.ToBinary().ToString(), document, parent);
        }

        private XmlDocument ConvertToXml()
        {
            var document = new XmlDocument();
            string requestRootKey = string.Empty;
            // OsType stays "release" unless the device is IOSDebug; both iOS kinds share the Apple
            // root element.
            string brand = "release";

            switch (m_deviceInfo.MobileOs)
            {
                case MobilePushOs.IOSDebug:
                    brand = "debug";
                    requestRootKey = "requestAppleParameter";
                    break;
                case MobilePushOs.iOS:
                    requestRootKey = "requestAppleParameter";
                    break;
                case MobilePushOs.Android:
                    requestRootKey = "requestAndroidParameter";
                    break;
            }

            XmlElement androidOrApple = document.CreateElement(requestRootKey);
            document.AppendChild(androidOrApple);
            AddChildToNode("Token", m_deviceInfo.Token, document, androidOrApple);
            AddChildToNode("DeviceId", m_deviceInfo.DeviceId, document, androidOrApple);
            // m_id is the senderGuid argument; MessageDispatcher passes its server id there.
            AddChildToNode("ServerId", m_id, document, androidOrApple);
            AddChildToNode("BrandName", m_brand, document, androidOrApple);
            AddChildToNode("OsType", brand, document, androidOrApple);
          
            XmlElement messages = document.CreateElement("Messages");
            foreach (var message in m_messages)
            {
                XmlElement messageElement = document.CreateElement("Message");
                AddMessage(message, document, messageElement);
                messages.AppendChild(messageElement);
            }
            // Appended after the five device fields, so Messages is the root's last child.
            androidOrApple.AppendChild(messages);
            return document;
        }

        #endregion

        #region fields

        private readonly IEnumerable<MobilePushMessage> m_messages;
        private readonly string m_id;
        private readonly MobilePushDeviceInfo m_deviceInfo;
        private readonly string m_brand;

        #endregion
    }
}
