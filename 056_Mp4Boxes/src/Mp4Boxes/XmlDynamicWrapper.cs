/*
 * XmlDynamicWrapper wraps an XElement so that dynamic member access walks child elements,
 * returning a new wrapper per step and null for a missing child; conversions and ToString use the
 * element's text. StreamProviderBase adds offsets, per-instance connection and substream ids, and
 * a settable LockedStringStore to CameraStreamBase. SoundFrameChunker feeds each sound frame's
 * bytes to a BlockSplitter, cuts the result into _frameSize blocks, queues them, and GetChunk
 * waits on that queue for the next block.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

using Gardalor.Frames;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    /// Обёртка для динамического доступа к элементам XML
    /// </summary>
    [DefaultMember("Item")]
    [Obsolete("Устарело, оставлено для совместимости")]
    public class XmlDynamicWrapper : DynamicObject
    {
        [SpecialName]
        public XElement GetElement() { return _currentNode; }
        private readonly XElement _currentNode;

        /// <summary>
        /// When true, child lookups are qualified with the current element's namespace.
        /// </summary>
        private readonly bool _isNamespaceBased;
        /// <summary>
        /// Loads from a file; this constructor leaves namespace lookup off.
        /// </summary>
        public XmlDynamicWrapper(string filename)
        {
            _currentNode = XElement.Load(filename);
        }

        private XmlDynamicWrapper(string xmlInfo, bool isNamespaceBased)
        {
            _isNamespaceBased = isNamespaceBased;
            _currentNode = XElement.Parse(xmlInfo);
        }

        public static XmlDynamicWrapper FromString(string xmlInfo, bool isNamespaceBased = false)
        {
            return (new XmlDynamicWrapper(xmlInfo, isNamespaceBased));
        }

        private XmlDynamicWrapper(XElement xmlLement, bool isNamespaceBased)
        {
            _isNamespaceBased = isNamespaceBased;
            _currentNode = xmlLement;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            if (_currentNode == null)
            {
                result = null;
                return false;
            }

            string name;
            // For an element in namespace "urn:x", accessing .Item looks up "{urn:x}Item";
            // children in another namespace are not found.
            if (_isNamespaceBased && !string.IsNullOrEmpty(_currentNode.Name.NamespaceName))
                name = String.Format("{{{0}}}{1}", _currentNode.Name.NamespaceName, binder.Name);
            else
                name = binder.Name;
            var element = _currentNode.Element(name);
            // A missing child yields null with success, so the dynamic expression gives null
            // instead of a binder error; accessing a member on that null then throws.
            if (element == null)
            {
                result = null;
                return true;
            }
            result = new XmlDynamicWrapper(element, _isNamespaceBased);
            return true;
        }

        /// <summary>
        /// Builds a new list of wrappers on every get, in document order, each inheriting the
        /// namespace flag; returns null when there is no element.
        /// </summary>
        public List<object> Children
        {
            get
            {
                if (_currentNode != null)
                {
                    var nodeList = new List<XElement>(_currentNode.Elements());
                    var list = new List<object>(nodeList.Count);
                    list.AddRange(nodeList.Select(node => new XmlDynamicWrapper(node, _isNamespaceBased)));
                    return list;
                }

                return null;
            }
        }


        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            try
            {
                // Converts the element's text, which includes the text of all descendants, so
                // "<w>42</w>" converted to int gives 42.
                result = Convert.ChangeType(_currentNode.Value, binder.ReturnType);
                return true;
            }
            catch
            {
                // Falls back to DynamicObject, which reports failure, so the runtime binder then
                // throws.
                return base.TryConvert(binder, out result);
            }
        }

        public override string ToString()
        {
            if (_currentNode != null)
                return _currentNode.Value;
            return String.Empty;
        }

        [SpecialName]
        public string GetAttributeValue(string name)
        {
            if (_currentNode == null)
            {
                return (String.Empty);
            }

            // Looks the attribute up by name without a namespace; a missing attribute and an empty
            // one both return String.Empty.
            var attr = _currentNode.Attribute(name);

            if (attr != null)
            {
                return attr.Value;
            }

            return String.Empty;
        }

    }

    /// <summary>
    /// Базовый класс поставщика потока с привязкой к подпотоку
    /// </summary>
    [Obsolete("Сделано для совместимости со старыми классами, удалить при первой же возможности!", false)]
    public abstract class StreamProviderBase : CameraStreamBase
    {
        protected long StartOffset;
        protected long EndOffset;
        protected StreamProviderBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters) { }
        protected StreamProviderBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters archiveSubStreamParameters) : base(connectionParameters, archiveSubStreamParameters) { }
        protected StreamProviderBase(ConnectionParameters connectionParameters, SubStreamParameters[] subStreamParameters) : base(connectionParameters, subStreamParameters) { }

        [SpecialName]
        public LockedStringStore GetStreamInfo() { return _ThreadStackStartMethod; }
        [SpecialName]
        public void SetStreamInfo(LockedStringStore value) { _ThreadStackStartMethod = value; }

        private LockedStringStore _ThreadStackStartMethod;

        /// <summary>
        /// Each instance gets fresh random ids at construction.
        /// </summary>
        protected Guid ConnectionId = Guid.NewGuid();
        protected Guid SubStreamId = Guid.NewGuid();

        /// <summary>
        /// Проставить время записи
        /// </summary>
        /// <param name="frame">Кадр</param>
        public static void StampFrameTime(RawFrame frame)
        {
            // Stamps the UTC time of this call, not the time the frame was captured.
            frame.TimeStamp = System.DateTime.UtcNow;
        }
    }
    /// <summary>
    /// Устарело!
    /// </summary>
    [Obsolete("Устарело!", false)]
    public class SoundFrameChunker
    {
        private readonly int _frameSize;
        private readonly BlockSplitter _encoder;
        private readonly QueueBuffer<byte[]> _dataEncoded;

        private readonly int _secondsDelay;

        public SoundFrameChunker(int frameSize, int secondsDelay = 1000)
        {
            _frameSize = frameSize;
            // The splitter and the block size share _frameSize, so queued blocks are all the same
            // length.
            _encoder = new BlockSplitter(_frameSize);
            _dataEncoded = new QueueBuffer<byte[]>(30, false, false);
            _secondsDelay = secondsDelay;
        }

        /// <summary>
        /// Разбить звуковой кадр на блоки фиксированного размера и поставить их в очередь
        /// </summary>
        public void AddSoundFrame(Gardalor.Frames.Sound.RawSoundFrame soundFrame)
        {
            try
            {
                var frame = soundFrame;
                var data = GetEncodedFrames(frame);
                // A null result means encoding failed and was already logged, so nothing is
                // queued.
                if (data == null)
                    return;

                foreach (var d in data)
                {
                    _dataEncoded.Write222(d);
                }
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "{B379A38D-97E7-45DC-8E21-1220278D69B5}");
            }
        }


        private List<byte[]> GetEncodedFrames(Gardalor.Frames.Sound.RawSoundFrame soundFrame)
        {
            try
            {
                var listTodeliver = new List<byte[]>();

                var framesEncoded = _encoder.FeedRange(soundFrame.UndecodedRefData.GetArray(), soundFrame.UndecodedRefData.GetOffset(), soundFrame.UndecodedRefData.GetLength());
                if (framesEncoded != null && framesEncoded.GetLength() > 0)
                {
                    // Only whole blocks are copied: 2500 bytes with _frameSize 1000 gives 2
                    // blocks, and the last 500 bytes are not copied here.
                    var frameCount = framesEncoded.GetLength() / _frameSize;

                    for (var i = 0; i < frameCount; i++)
                    {
                        var output = new byte[_frameSize];
                        Buffer.BlockCopy(framesEncoded.GetArray(), framesEncoded.GetOffset() + i * _frameSize, output, 0,
                            _frameSize);

                        listTodeliver.Add(output);
                    }
                }

                // An empty list is returned when the splitter produced no data.
                return listTodeliver;
            }
            catch (Exception exp)
            {
                LogHelper.LogError(exp, "F6B2FE10-DCDD-4410-B9A4-10E7B789E093");
                return null;
            }
        }

        /// <summary>
        /// Waits on the queue for up to _secondsDelay for the next block.
        /// </summary>
        public byte[] GetChunk() { return _dataEncoded.Wait(_secondsDelay); }
    }
}
