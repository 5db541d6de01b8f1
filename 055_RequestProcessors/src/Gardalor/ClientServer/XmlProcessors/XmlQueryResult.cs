/*
 * Holds the outcome of a query (its name, a success flag, a message and optional string key/value
 * pairs) and renders it as an XML document string. The constructor stores its arguments, and
 * AddField creates the dictionary on first use before appending a pair. ToString builds a result
 * element with fixed children, then one child per pair, and prefixes a UTF-8 XML declaration. The
 * time is taken in UTC when the object is created and is written twice: once as UTC and once
 * converted to local time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Gardalor.ClientServer.XmlProcessors;
using System.Xml.Serialization;

namespace Gardalor.ClientServer.XmlProcessors
{
    /// <summary>
    /// Результат выполнения запроса.
    /// </summary>
    [Serializable]
    //https://msdn.microsoft.com/en-us/magazine/cc164135.aspx
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class XmlQueryResult
    {
        private string queryName;
        private bool isOk;
        private string msg;
        private Dictionary<string, string> additionalFields;
        /// <summary>
        /// Set by the field initializer and never changed, so both written times show when the
        /// result was created, not when ToString runs.
        /// </summary>
        private DateTime queryTime = DateTime.UtcNow;

        public string QueryName { get => queryName; set => queryName = value; }

        public bool IsOk { get => isOk; set => isOk = value; }

        public string Msg { get => msg; set => msg = value; }

        /// <summary>
        /// The setter can replace the dictionary or set it to null; AddField then starts a new one.
        /// </summary>
        public Dictionary<string, string> AdditionalFields { get => additionalFields; set => additionalFields = value; }

        public XmlQueryResult(string queryName, Boolean isOk, string msg, Dictionary<string, string> additionalFields = null)
        {
            this.queryName = queryName;
            this.isOk = isOk;
            this.msg = msg;
            this.additionalFields = additionalFields;
        }

        /// <summary>
        /// Добавить выходной параметр к результату выполнения запроса.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddField(string key, string value)
        {
            // The dictionary is created lazily, so a result built without fields adds no extra
            // elements to the XML.
            if (additionalFields == null)
            {
                additionalFields = new Dictionary<string, string>();
            }
            // Dictionary.Add throws ArgumentException when the key is already present, so each
            // field name can appear only once.
            additionalFields.Add(key, value);
        }

        public override String ToString()
        {
            //https://stackoverflow.com/questions/60074/how-do-i-convert-xml-to-string-in-c
            XElement root = new XElement("result");
            root.Add(
                new XElement("query_name", queryName),
                new XElement("query_result", (isOk ? "Ok" : "Error")),
                new XElement("query_msg", msg),
                new XElement("query_time", queryTime.ToString("dd.MM.yyyy HH:mm:ss")),
                new XElement("query_time_local", queryTime.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"))
                );
            // With no fields, the XML ends after the query_time_local element.
            if (additionalFields != null)
            {
                foreach (var entry in additionalFields)
                {
                    // Each key becomes an element name, so it must be a valid XML name, or
                    // XElement throws.
                    root.Add(new XElement(entry.Key.ToString(), entry.Value.ToString()));
                }
            }
            // XElement.ToString emits no declaration, so it is prepended here as text.
            return @"<?xml version=""1.0"" encoding=""utf-8"" ?>" + root.ToString();
        }
    }
}
