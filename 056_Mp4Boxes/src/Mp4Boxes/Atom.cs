/*
 * Base for a box written as a 32-bit size and a 32-bit type code, plus a 64-bit LargeSize when the
 * size is 1, followed by content that a subclass writes in WriteContent; Save writes the header
 * before the content on the same stream.
 */
namespace Mp4Boxes{
	public abstract class Atom {
		private uint size;
		private uint typeCode;
		private byte reserved;
		private ulong largeSize;
		private Mp4ContainerBox parent;

		public abstract void WriteContent(BoxStream p0);
		public Atom(uint a, uint b): this(a, b, 0) {}

		public Atom(uint a, uint b, ulong d) {
			SetSize(a);
			SetTypeCode(b);
			LargeSize = d;
		}

		public override string ToString() {
			// Shows LargeSize instead of Size when the size is the value 1, and adds the parent's
			// type name only when a parent has been set.
			return FourCc.ToName(GetTypeCode()) + "(" + (GetSize() != 1 ? "Size:" + GetSize().ToString() : "LargeSize" + LargeSize.ToString()) + ((GetParent() != null ? ",Parent:" + FourCc.ToName(GetParent().GetTypeCode()) : "")) + ")";
		}

		public virtual void Save(BoxStream a) {
			WriteHeader(a);
			WriteContent(a);
		}

		public virtual void WriteHeader(BoxStream a) {
			a.WriteUInt32(GetSize());
			a.WriteUInt32(GetTypeCode());

			if (GetSize() == 1) {
				a.WriteUInt64(LargeSize);
			}
		}

		public virtual int GetHeaderSize() {
			// A size of 1 adds the 8-byte LargeSize, giving 16 header bytes instead of 8.
			return 8 + (GetSize() == 1 ? 8 : 0);
		}

		public ulong LargeSize {
			get {
				return largeSize;
			}

			private set {
				largeSize = value;
			}
		}

		public Mp4ContainerBox GetParent() {
			return parent;
		}

		public void SetParent(Mp4ContainerBox a) {
			parent = a;
		}

		public virtual uint GetSize() {
			return size;
		}

		protected virtual void SetSize(uint a) {
			size = a;
		}

		public uint GetTypeCode() {
			return typeCode;
		}

		private void SetTypeCode(uint a) {
			typeCode = a;
		}

		public byte GetReserved() {
			return reserved;
		}

		private void SetReserved(byte a) {
			reserved = a;
		}
	}
}
