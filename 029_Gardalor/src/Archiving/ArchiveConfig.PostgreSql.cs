using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The PostgreSQL server the interactive search keeps its moving objects in (004, 039). An
    /// empty user means: use the default connection.
    /// </summary>
    public partial class ArchiveConfig
    {
        public ArchivePostgreSqlConfig PostgreSqlConfig { get; set; } = new ArchivePostgreSqlConfig();

        [Serializable]
        public class ArchivePostgreSqlConfig
        {
            public string Ip { get; set; } = string.Empty;

            public int Port { get; set; } = 5432;

            public string User { get; set; } = string.Empty;

            public string Password { get; set; } = string.Empty;
        }

        /// <summary>
        /// The server's own PostgreSQL on this machine: 127.0.0.1:5432, user postgres, the password
        /// from the GARDALOR_PG_PASSWORD setting of the environment (none built in).
        /// </summary>
        public static ArchivePostgreSqlConfig GetDefaultPostgreSqlConfig()
        {
            return new ArchivePostgreSqlConfig
            {
                Ip = "127.0.0.1",
                Port = 5432,
                User = "postgres",
                Password = Environment.GetEnvironmentVariable("GARDALOR_PG_PASSWORD") ?? string.Empty
            };
        }
    }
}
