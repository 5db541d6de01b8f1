/*
 * Holds the way ArchiveFrameReader2 reaches an archive: an ArchiveAccessor or a fallback
 * ArchiveIndexReader. Each public constructor sets one and leaves the other null, and the setters
 * are private, so the choice is fixed at construction. A present fallback accessor forces the
 * reader onto the new-archive path.
 */
using m7PtxAxH3O98Jrwsbct;

namespace ArchiveFrameReaders
{
	public class ArchiveSource
	{
		private ArchiveAccessor accessor;

		private ArchiveIndexReader fallbackAccessor;

		public ArchiveAccessor Accessor()
		{
			return accessor;
		}

		private void SetAccessor(ArchiveAccessor value)
		{
			accessor = value;
		}

		public ArchiveIndexReader FallbackAccessor()
		{
			return fallbackAccessor;
		}

		private void SetFallbackAccessor(ArchiveIndexReader value)
		{
			fallbackAccessor = value;
		}

		public bool HasAccessor()
		{
			return Accessor() != null;
		}

		public bool HasFallbackAccessor()
		{
			return FallbackAccessor() != null;
		}

		public ArchiveSource(ArchiveAccessor accessor)
			: this(accessor, (ArchiveIndexReader)null)
		{
		}

		public ArchiveSource(ArchiveIndexReader fallbackAccessor)
			: this((ArchiveAccessor)null, fallbackAccessor)
		{
		}

		private ArchiveSource(ArchiveAccessor accessor, ArchiveIndexReader fallbackAccessor)
		{
			SetAccessor(accessor);
			SetFallbackAccessor(fallbackAccessor);
		}
	}
}
