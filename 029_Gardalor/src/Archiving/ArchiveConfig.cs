using System;
using System.IO;
using System.Xml.Serialization;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The archive's settings file: the archive id, file sizes, queues, thinning and the Firebird
    /// connection. Zero in a size or count means the built-in default. Kept as XML.
    /// </summary>
    [Serializable]
    public partial class ArchiveConfig
    {
        [XmlIgnore]
        public string FilePath { get; set; }

        public Guid ArchiveId { get; set; } = Guid.NewGuid();

        public int ArchiveFileSizeInMb { get; set; }

        public int SequentialWriteFramesCount { get; set; }

        public DateTime? NewArchiveStartTime { get; set; }

        // 0: the archive's own size (unbuffered on local drives: the recording in progress is readable at once)
        public int ArchiveWriteBufferInBytes { get; set; }

        public int DelayLogTimeoutMs { get; set; } = 1500;

        public SemaphoreOptions SemaphoreOptions { get; set; } = new SemaphoreOptions();

        public int DeletePortionFilesCount { get; set; }

        public double TailFragmentationInMinutes { get; set; }

        public int MaxParallelTaskForLoadArchive { get; set; }

        public int FileLinksCacheSizeMb { get; set; } = 64;

        public int ArchiveQueueSize { get; set; }

        public int ArchiveQueueSizeInMb { get; set; }

        public double ArchiveMaxHoleSizeForDeepnessCalculationInDays { get; set; } = 1;

        public FirebirdConfig FirebirdConfig { get; set; } = new FirebirdConfig();

        public ArchiveConfig()
        {
        }

        public ArchiveConfig(string filePath)
        {
            FilePath = filePath;
        }

        public bool Serialize()
        {
            if (string.IsNullOrEmpty(FilePath))
                return false;
            try
            {
                string directory = Path.GetDirectoryName(FilePath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                string temp = FilePath + ".tmp";
                using (var stream = File.Create(temp))
                    new XmlSerializer(typeof(ArchiveConfig)).Serialize(stream, this);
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
        /// Reads the file at path, to be written back to savePath; null when missing or damaged.
        /// </summary>
        public static ArchiveConfig Deserialize(string path, string savePath)
        {
            try
            {
                if (!File.Exists(path))
                    return null;
                using (var stream = File.OpenRead(path))
                {
                    var config = (ArchiveConfig)new XmlSerializer(typeof(ArchiveConfig)).Deserialize(stream);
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
