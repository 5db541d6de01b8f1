using System;
using Gardalor.IpDevices.Exceptions;
using Mp4Boxes;

namespace Mp4Boxes
{
    /// <summary>
    /// Writes stream data onward. It decides once whether the stream uses packet start markers,
    /// then sends marked data through the splitter.
    /// </summary>
    class StreamSplitWriter
    {
        private readonly Action<byte[], int, int> _write;
        private bool? _isNewFormat; // don't know was it stream written in old format start xx xx xx 03 (old), or new format without this header marker (new format do not need this marker, packet alignment can manage it).
        private int _packetsWithoutMarker;

        private readonly NalUnitSplitter _splitter;
        private readonly byte[] _marker;

        public StreamSplitWriter(Action<byte[], int, int> write, NalUnitSplitter splitter, byte[] marker)
        {
            _write = write;
            _splitter = splitter;
            _marker= marker;
            _isNewFormat = null;
            _packetsWithoutMarker = 0;
        }

        public void Write(byte[] buf, int offset, int count)
        {
            // Once the stream is known to be in the new format, the marker search is skipped for
            // good.
            if (_isNewFormat.HasValue && _isNewFormat.Value)
            {
                _write(buf, offset, count);
                return;
            }

            int markerEnd = ByteSearch.IndexOfPattern(buf, _marker, offset, count);
            if (markerEnd < 0)
            {
                if (!_isNewFormat.HasValue)
                {
                    // After 200 packets with no marker, while the format is still unknown, the
                    // stream is taken to be in the new format. A single marker seen before that
                    // fixes it as the old format.
                    if (_packetsWithoutMarker < 200) _packetsWithoutMarker++;
                    else _isNewFormat = true;
                }
                _write(buf, offset, count);
                return;
            }
            
            if (!_isNewFormat.HasValue) _isNewFormat = false;

            // Bytes before the marker are written as they are. The marker and the rest go through
            // the splitter.
            var size1 = (markerEnd - offset);
            if (markerEnd > 0) _write(buf, offset, size1); // пошла граница пакетов - старый формат - воспринимаем как назначали при старте

            var size2 = (count - size1);
            _splitter.Split(_write, buf, markerEnd, size2); // Запись маркера в оригинальном формате, т.к. эти изменения уже не будет видны никому, кроме записи стрима.
        }
    }
}
