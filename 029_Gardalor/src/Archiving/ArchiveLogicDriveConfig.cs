using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The archive's configuration file on one logical drive: which archive the drive belongs to,
    /// where its folder is, and the event databases on it (the current one, the previous one and
    /// the listed ones) with their time ranges. It is kept as XML at the path it was made for.
    /// </summary>
    [Serializable]
    public partial class ArchiveLogicDriveConfig
    {
        [XmlIgnore]
        public string FilePath { get; set; }

        public Guid ArchiveId { get; set; }

        public Guid ArchiveLogicDriveId { get; set; }

        public Guid RingId { get; set; }

        public string ArchiveBaseDirectory { get; set; }

        /// <summary>
        /// A demo archive: its drive may be taken over by a later archive.
        /// </summary>
        public bool IsTemporalArchive { get; set; }

        public bool IsUseFirebird { get; set; }

        public Guid CurId { get; set; }

        public DateTime? CurStartTime { get; set; }

        public DateTime? CurFinishTime { get; set; }

        public Guid PrevId { get; set; }

        public DateTime? PrevStartTime { get; set; }

        public DateTime? PrevFinishTime { get; set; }

        public List<ArchiveDbConfig> ArchiveDbConfigList { get; set; }

        public ArchiveLogicDriveConfig()
        {
        }

        public ArchiveLogicDriveConfig(string filePath)
        {
            FilePath = filePath;
        }

        public ArchiveLogicDriveConfig(string filePath, Guid archiveId, Guid ringId, string archiveBaseDirectory)
            : this(filePath)
        {
            ArchiveId = archiveId;
            RingId = ringId;
            ArchiveBaseDirectory = archiveBaseDirectory;
        }

        public void CurInit(Guid id, DateTime startTime, DateTime finishTime)
        {
            CurId = id;
            CurStartTime = startTime;
            CurFinishTime = finishTime;
        }

        public void CurClear()
        {
            CurId = Guid.Empty;
            CurStartTime = null;
            CurFinishTime = null;
        }

        public void PrevClear()
        {
            PrevId = Guid.Empty;
            PrevStartTime = null;
            PrevFinishTime = null;
        }

        /// <summary>
        /// Widens the current database's time range to take in the time.
        /// </summary>
        public void NewArchive_CurUpdateTimes(DateTime time)
        {
            if (!CurStartTime.HasValue || time < CurStartTime.Value)
                CurStartTime = time;
            if (!CurFinishTime.HasValue || time > CurFinishTime.Value)
                CurFinishTime = time;
        }

        /// <summary>
        /// Writes the file (through a temporary file, so a crash keeps the old one); false on error.
        /// </summary>
        public bool Serialize()
        {
            try
            {
                string directory = Path.GetDirectoryName(FilePath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                string temp = FilePath + ".tmp";
                using (var stream = File.Create(temp))
                    new XmlSerializer(typeof(ArchiveLogicDriveConfig)).Serialize(stream, this);
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(temp, FilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the file at path; the configuration will be written to savePath. Null when the
        /// file is missing or damaged.
        /// </summary>
        public static ArchiveLogicDriveConfig Deserialize(string path, string savePath)
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                using (var stream = File.OpenRead(path))
                {
                    var config = (ArchiveLogicDriveConfig)new XmlSerializer(typeof(ArchiveLogicDriveConfig)).Deserialize(stream);
                    config.FilePath = savePath;
                    return config;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
