/*
 * Reads and writes a full box holding three time values, a track id, a reserved word, an alternate
 * group, raw byte blocks, a nine-entry matrix and a final 32-bit value. The parsing constructor
 * and Write walk these fields in the same order. The version decides whether the creation time,
 * modification time and duration are 32 or 64 bits wide. A second constructor builds the box from
 * DateTime values, converting them with FourCc.ToMp4Time and filling the matrix with a fixed
 * diagonal.
 */
namespace Mp4Boxes{
    using System;
    
    
    public class TrackHeaderBox : FullBox {
        
        public uint[] Matrix;
        
        /// <summary>
        /// PreDefined, Layer and ReservedBytes are kept as raw bytes whose lengths (24, 2, 8) are
        /// set in each constructor and drive both the reads and the writes.
        /// </summary>
        public byte[] PreDefined;
        
        public byte[] Layer;
        
        public byte[] ReservedBytes;
        
        private ulong creationTime;
        
        private ulong duration;
        
        private ulong modificationTime;
        
        private uint width;
        
        private uint reserved;
        
        private uint trackId;
        
        private ushort alternateGroup;
        
        public TrackHeaderBox(uint size, BoxStream stream):
                base(size, BoxTypes.MvhdType, 0, stream) {
            this.Layer = new byte[2];
            this.ReservedBytes = new byte[8];
            this.Matrix = new uint[9];
            this.PreDefined = new byte[24];
            // Version 0 reads the times and duration as 32 bits (16 bytes with the track id); any
            // other version reads them as 64 bits (28 bytes).
            if ((this.GetVersion() == 0)) {
                this.SetCreationTime(stream.ReadUInt32());
                this.SetModificationTime(stream.ReadUInt32());
                this.SetTrackId(stream.ReadUInt32());
                this.SetDuration(stream.ReadUInt32());
            }
            else {
                this.SetCreationTime(stream.ReadUInt64());
                this.SetModificationTime(stream.ReadUInt64());
                this.SetTrackId(stream.ReadUInt32());
                this.SetDuration(stream.ReadUInt64());
            }
            // From here the layout is the same for every version: 4 + 2 + 2 + 8 + 36 + 24 + 4 = 80
            // bytes.
            this.SetReserved(stream.ReadUInt32());
            this.SetAlternateGroup(stream.ReadUInt16());
            stream.Read(this.Layer, this.Layer.Length);
            stream.Read(this.ReservedBytes, this.ReservedBytes.Length);
            for (int i = 0; (i < 9); i = (i + 1)) {
                this.Matrix[i] = stream.ReadUInt32();
            }
            stream.Read(this.PreDefined, this.PreDefined.Length);
            this.SetWidth(stream.ReadUInt32());
        }
        
        /// <summary>
        /// 120 fits the 64-bit layout: 28 bytes of times and id plus the 80 fixed bytes make 108,
        /// leaving 12, the size NullMediaHeaderBox gives a full box with no body.
        /// </summary>
        public TrackHeaderBox(DateTime creationTime, DateTime modificationTime, uint trackId, ulong duration, uint reserved, ushort alternateGroup):
                base(120, BoxTypes.MvhdType, 0, 1, 0) {
            this.Layer = new byte[2];
            this.ReservedBytes = new byte[8];
            this.Matrix = new uint[9];
            this.PreDefined = new byte[24];
            this.SetCreationTime(FourCc.ToMp4Time(creationTime));
            this.SetModificationTime(FourCc.ToMp4Time(modificationTime));
            this.SetTrackId(trackId);
            this.SetDuration(duration);
            this.SetReserved(reserved);
            this.SetAlternateGroup(alternateGroup);
            this.SetWidth(uint.MaxValue);
            // The matrix gets 65536 (0x00010000) at indexes 0 and 4, 1073741824 (0x40000000) at
            // index 8, and zero elsewhere.
            this.Matrix[0] = 65536;
            this.Matrix[1] = 0;
            this.Matrix[2] = 0;
            this.Matrix[3] = 0;
            this.Matrix[4] = 65536;
            this.Matrix[5] = 0;
            this.Matrix[6] = 0;
            this.Matrix[7] = 0;
            this.Matrix[8] = 1073741824;
        }
        
        public override void Write(BoxStream stream) {
            // Must mirror the parsing constructor field for field; in version 0 the 64-bit times
            // and duration are cast to uint, so only their low 32 bits are kept.
            if ((this.GetVersion() == 0)) {
                stream.WriteUInt32(((uint)(this.GetCreationTime())));
                stream.WriteUInt32(((uint)(this.GetModificationTime())));
                stream.WriteUInt32(this.GetTrackId());
                stream.WriteUInt32(((uint)(this.GetDuration())));
            }
            else {
                stream.WriteUInt64(this.GetCreationTime());
                stream.WriteUInt64(this.GetModificationTime());
                stream.WriteUInt32(this.GetTrackId());
                stream.WriteUInt64(this.GetDuration());
            }
            stream.WriteUInt32(this.GetReserved());
            stream.WriteUInt16(this.GetAlternateGroup());
            stream.Write(this.Layer, this.Layer.Length);
            stream.Write(this.ReservedBytes, this.ReservedBytes.Length);
            for (int i = 0; (i < 9); i = (i + 1)) {
                stream.WriteUInt32(this.Matrix[i]);
            }
            stream.Write(this.PreDefined, this.PreDefined.Length);
            stream.WriteUInt32(this.GetWidth());
        }
        
        public ulong GetCreationTime() {
            return this.creationTime;
        }
        
        /// <summary>
        /// Private, like the track id, reserved and alternate-group setters, so those values are
        /// set only by the constructors; duration and width have public setters.
        /// </summary>
        private void SetCreationTime(ulong value) {
            this.creationTime = value;
        }
        
        public ulong GetDuration() {
            return this.duration;
        }
        
        public void SetDuration(ulong value) {
            this.duration = value;
        }
        
        public ulong GetModificationTime() {
            return this.modificationTime;
        }
        
        private void SetModificationTime(ulong value) {
            this.modificationTime = value;
        }
        
        public uint GetWidth() {
            return this.width;
        }
        
        public void SetWidth(uint value) {
            this.width = value;
        }
        
        public uint GetReserved() {
            return this.reserved;
        }
        
        private void SetReserved(uint value) {
            this.reserved = value;
        }
        
        public uint GetTrackId() {
            return this.trackId;
        }
        
        private void SetTrackId(uint value) {
            this.trackId = value;
        }
        
        public ushort GetAlternateGroup() {
            return this.alternateGroup;
        }
        
        private void SetAlternateGroup(ushort value) {
            this.alternateGroup = value;
        }
    }
}
