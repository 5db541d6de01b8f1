/*
 * A serializable archive position that also records a source id and a timestamp.
 */
namespace Gardalor.Archiving
{
    [System.Serializable]
    [ArchiveKeys.ArchiveSerializable]
    public class DbLink : ArchivePos
    {
        public System.Guid srcid;
        public System.DateTime timestmp;

        public DbLink (System.Guid srcid, System.DateTime timestmp, System.Guid fileid, long filepos) : base(fileid, filepos)
        {
            this.srcid = srcid;
            this.timestmp = timestmp;
        }

        /// <summary>
        /// Two links are equal only when the timestamp, file id, file position and source id all
        /// match.
        /// </summary>
        public override bool Equals(object obj) => obj is DbLink && (obj as DbLink).timestmp == timestmp &&
                                                   (obj as DbLink).FileId == FileId && (obj as DbLink).FilePos == FilePos &&
                                                   (obj as DbLink).srcid == srcid;
    }
}
