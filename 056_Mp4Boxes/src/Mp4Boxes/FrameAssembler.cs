/*
 * Rebuilds frames from packets. A packet marked first in frame resets the store and sets the
 * expected length, and later packets append their payload. Once the expected length is reached,
 * the shared frame view is returned; otherwise null. The store grows to fit larger frames and is
 * reused, so the returned view is overwritten by the next frame.
 */
using System;
using System.Linq;
using Basic.Parsing.TransportLevel.Custom;

namespace Mp4Boxes
{
    public class FrameAssembler
    {
        #region Vars

        private int _contentSize;
        private byte[] _pfStore;
        private int _pfPointer;
        private int _fLength;
        private bool _bInProg;
        private readonly ByteBuffer _frame;
        private readonly ErrorReporter _throttledLog = new ErrorReporter(1800000, false);

        #endregion


        /// <summary>
        /// The store starts at 30720 bytes unless given and is only ever enlarged.
        /// </summary>
        public FrameAssembler(int _storeSize = 30 * 1024)
        {
            _contentSize = _storeSize;
            _pfStore = new byte[_contentSize];
            _frame = new ByteBuffer(_pfStore, 0, 0);
        }

        public ByteBuffer AddPacket(ByteBuffer _payload, Basic.Parsing.TransportLevel.Custom.CustomHeaderBase _header)
        {
            if (_payload == null) throw new ArgumentNullException("packetPayload");
            if (_header == null) throw new ArgumentNullException("packetHeader");

            if (_header.IsFirstPacketInFrame)
            {
                _pfPointer = 0;
                _fLength = _header.FrameLength;

                // Frames over 10485760 bytes are refused with a log message and null.
                if (_fLength > 10 * 1024 * 1024)
                {
                    LogHelper.LogMessage("The size of the frame has reached the permissible limits.", "{578AC1D2-618B-4518-9921-02A920B91066}");
                    return null;
                }

                if (_fLength > _contentSize)
                {
                    _contentSize = _fLength;
                    System.Array.Resize(ref _pfStore, _contentSize);
                    _frame.Buffer = _pfStore;
                }
                _bInProg = true;
            }

            // Packets arriving with no frame in progress, such as before the first start packet,
            // are dropped.
            if (_bInProg)
            {
                // Payload running past the store is clipped by shortening the caller's
                // _payload.Count in place: store 30720, pointer 30000 and Count 1000 give excess
                // 280, Count 720.
                if (_pfPointer + _payload.Count > _pfStore.Length)
                {
                    int excess = (_pfPointer + _payload.Count) - _pfStore.Length;

                    _payload.Count = _payload.Count - excess;
                }
                Buffer.BlockCopy(_payload.Buffer, _payload.Offset, _pfStore, _pfPointer, _payload.Count);

                _pfPointer += _payload.Count;
                // More bytes than FrameLength clamp the pointer to FrameLength and report an
                // overflow, which still completes the frame below.
                if (_pfPointer > _fLength)
                {
                    _pfPointer = _fLength;
                    _throttledLog.Report("FrameBufferOverflowError", "Frame size exceeded the expected value", false);
                }
                if (_pfPointer == _fLength)
                {
                    _bInProg = false;

                    _frame.Offset = 0;
                    _frame.Buffer = _pfStore;
                    _frame.Count = _fLength;
                    return _frame;
                }
            }
            return null;
        }

    }
}
