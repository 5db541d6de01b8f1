/*
 * A box holding four single-byte fields, a byte width packed into two bits, and two counted lists
 * of length-prefixed byte arrays. It can be built empty, from given values, or by parsing a stream
 * already positioned past the box header. WriteContent writes the fields in the same order the
 * parser reads them, with locale before revision.
 */
using System.Collections.Generic;

namespace Mp4Boxes{
	public  class DescriptorAtom: Atom {

		private byte locale;
		private byte revision;
		private byte subtype;
		private byte category;
		private byte byteWidth;
		private List<byte[]> secondaryEntries;
		private byte[] rawPayload;
		private List<byte[]> primaryEntries;

		/// <summary>
		/// 15 is the byte count with no entries: 8 header bytes, four fields, the width byte and
		/// two count bytes.
		/// </summary>
		public DescriptorAtom(): base(15, BoxTypes.AvcCType) {
			SetCategory(1);
			SetSubtype(0);
			SetRevision(0);
			SetLocale(0);
			SetByteWidth(0);
		}

		public DescriptorAtom(uint a, BoxStream b): base(a, BoxTypes.AvcCType) {
			// Copies the whole content (size minus the 8 header bytes) into the raw payload, then
			// rewinds to parse the same bytes field by field.
			long d = b.GetPosition();
			SetRawPayload(new byte[(int)a - 8]);
			b.ReadBytes(GetRawPayload(), GetRawPayload().Length);
			b.SetPosition(d);
			SetCategory(b.ReadUInt8());
			SetSubtype(b.ReadUInt8());
			SetLocale(b.ReadUInt8());
			SetRevision(b.ReadUInt8());
			byte f = b.ReadUInt8();
			// The low two bits hold width minus one, so 0xFF gives 1 + 3 = 4.
			SetByteWidth((byte) (1 + (f & 3)));
			// Only the low five bits count entries, so there are at most 31.
			var m = (byte)(b.ReadUInt8() & 31);
			SetPrimaryEntries(new List<byte[]>(m));

			for (uint s = 0; s < m; s++) {
				byte[] x = new byte[b.ReadUInt16()];
				b.ReadBytes(x, x.Length);
				GetPrimaryEntries().Add(x);
			}

			byte p = b.ReadUInt8();
			SetSecondaryEntries(new List<byte[]>());

			for (uint y = 0; y < p; y++) {
				byte[] z = new byte[b.ReadUInt16()];
				b.ReadBytes(z, z.Length);
				GetSecondaryEntries().Add(z);
			}
		}

		public DescriptorAtom(byte a, byte b, byte d, byte f, byte m, List<byte[]> p, List<byte[]> s): base(15, BoxTypes.AvcCType) {
			SetCategory(a);
			SetSubtype(b);
			SetRevision(d);
			SetLocale(f);
			SetByteWidth(m);
			int x = 0;
			SetPrimaryEntries(new List<byte[]>());
			x = 0;

			for (; x < p.Count; x++) {
				GetPrimaryEntries().Add(p[x]);
				// Each entry adds its 2-byte length prefix plus its bytes, so a 10-byte entry
				// grows 15 to 27.
				SetSize(GetSize() + (uint)(2 + p[x].Length));
			}

			SetSecondaryEntries(new List<byte[]>());
			x = 0;

			for (; x < s.Count; x++) {
				GetSecondaryEntries().Add(s[x]);
				SetSize(GetSize() + (uint)(2 + s[x].Length));
			}
		}

		public override void WriteContent(BoxStream a) {
			a.WriteUInt8(GetCategory());
			a.WriteUInt8(GetSubtype());
			a.WriteUInt8(GetLocale());
			a.WriteUInt8(GetRevision());
			// 252 sets the top six bits; a width of 1 to 4 fills the low two bits with width minus
			// 1, while any other width leaves them 0 and reads back as 1.
			byte b = (byte) 252;

			if (GetByteWidth() >= 1 && GetByteWidth() <= 4) {
				b |= (byte)(GetByteWidth() - 1);
			}

			a.WriteUInt8(b);
			SetByteWidth((byte) (1 + (b & 3)));
			var d = (byte) (GetPrimaryEntries().Count & 31);
			// 224 sets the top three bits above the five-bit count.
			a.WriteUInt8(((byte)(224 | d)));
			int m = 0;

			for (; m < d; m++) {
				var p = (ushort)GetPrimaryEntries()[m].Length;
				a.WriteUInt16(p);
				a.WriteBytes(GetPrimaryEntries()[m], p);
			}

			var f = (byte)GetSecondaryEntries().Count;
			a.WriteUInt8(f);
			int s = 0;

			for (; s < f; s++) {
				var x = (ushort)GetSecondaryEntries()[s].Length;
				a.WriteUInt16(x);
				a.WriteBytes(GetSecondaryEntries()[s], x);
			}
		}

		public byte GetLocale() {
			return locale;
		}

		private void SetLocale(byte a) {
			locale = a;
		}

		public byte GetRevision() {
			return revision;
		}

		private void SetRevision(byte a) {
			revision = a;
		}

		public byte GetSubtype() {
			return subtype;
		}

		private void SetSubtype(byte a) {
			subtype = a;
		}

		public byte GetCategory() {
			return category;
		}

		private void SetCategory(byte a) {
			category = a;
		}

		public byte GetByteWidth() {
			return byteWidth;
		}

		private void SetByteWidth(byte a) {
			byteWidth = a;
		}

		public List<byte[]> GetSecondaryEntries() {
			return secondaryEntries;
		}

		private void SetSecondaryEntries(List<byte[]> a) {
			secondaryEntries = a;
		}

		public byte[] GetRawPayload() {
			return rawPayload;
		}

		private void SetRawPayload(byte[] a) {
			rawPayload = a;
		}

		public List<byte[]> GetPrimaryEntries() {
			return primaryEntries;
		}

		private void SetPrimaryEntries(List<byte[]> a) {
			primaryEntries = a;
		}
	}
}
