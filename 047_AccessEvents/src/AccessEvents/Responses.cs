/*
 * Defines the Newtonsoft.Json shapes for reader records and for a generic reply envelope.
 * ReaderInfo holds one record's identifiers, name, number and state, and ApiResponse<T> wraps a
 * string code, a message and a List<T> of records. A reply carrying reader records therefore maps
 * onto ApiResponse<ReaderInfo>. Each property is a plain get/set over a private field, with no
 * validation or conversion.
 */
using System.Collections.Generic;

namespace AccessEvents
{
    /// <summary>
    /// 门数据
    /// </summary>
    internal class ReaderInfo : ModelBase
    {
        /// <summary>
        /// Id and DoorId are strings, so JSON numbers and text in those keys both land here as
        /// text, and a missing key leaves null.
        /// </summary>
        private string id;
        private string doorId;
        private string name;
        /// <summary>
        /// A missing readerNo leaves 0, the int default, which cannot be told apart from a reply
        /// that really sends 0.
        /// </summary>
        private int readerNo;
        /// <summary>
        /// The code gives no names for readerState values, so any integer the reply carries is
        /// stored as it is.
        /// </summary>
        private int readerState;

        /// <summary>
        /// 门ID
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 门禁ID
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("doorId")]
        public string DoorId
        {
            get
            {
                return doorId;
            }
            set
            {
                doorId = value;
            }
        }

        /// <summary>
        /// 门名称
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// 门序列号
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("readerNo")]
        public int ReaderNo
        {
            get
            {
                return readerNo;
            }
            set
            {
                readerNo = value;
            }
        }

        /// <summary>
        /// 门状态
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("readerState")]
        public int ReaderState
        {
            get
            {
                return readerState;
            }
            set
            {
                readerState = value;
            }
        }
    }

    /// <summary>
    /// 集合响应
    /// </summary>
    internal class ApiResponse<T> : ResponseBase<T>
    {
        /// <summary>
        /// Code is text, so any status check against it is a string comparison rather than a
        /// numeric one.
        /// </summary>
        private string code;
        private string message;
        /// <summary>
        /// Data stays null when the reply has no data key, while an empty JSON array gives an empty
        /// list, so callers need a null check before iterating.
        /// </summary>
        private List<T> data;

        /// <summary>
        /// 状态码
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("code")]
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        /// <summary>
        /// 结果信息
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("message")]
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        /// <summary>
        /// 记录集合
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("data")]
        public List<T> Data
        {
            get
            {
                // Returns the stored list itself, so callers that add or remove items change this
                // response object.
                return data;
            }
            set
            {
                data = value;
            }
        }
    }
}
