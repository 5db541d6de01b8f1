using System;
using System.IO;
using System.Xml.Serialization;

namespace App.Client
{
    /// <summary>
    /// Whether manual replication is on for an archive, kept in the replication config file;
    /// Deserialize gives null when there is no file.
    /// </summary>
    [Serializable]
    public class ArchiveReplicationConfig
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ArchiveReplicationConfig));

        public Guid ArchiveId { get; set; }

        public bool IsEnableManualReplication { get; set; }

        public void Serialize(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
                Serializer.Serialize(stream, this);
        }

        public static ArchiveReplicationConfig Deserialize(string path)
        {
            if (!File.Exists(path))
                return null;
            using (var stream = File.OpenRead(path))
                return (ArchiveReplicationConfig)Serializer.Deserialize(stream);
        }
    }
}
