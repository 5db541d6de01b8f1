/*
 * Builds the connection settings for one database file. It starts from built-in defaults, then
 * takes host, port, user and password either from dedicated general settings or from a system
 * database config, and records which source it used. DatabaseConfigSeparateEx reads that record to
 * decide whether a single database is in use.
 */
namespace FaceRecognition
{
    using Gardalor.Config;

    public class DatabaseConfigEx
    {
        public readonly bool IsUseSystemDBConfig = true;

        public readonly string Ip = "127.0.0.1";
        public readonly int Port = 3050;
        public readonly string User = "SYSDBA";
        public readonly string Password = "masterkey";
        public readonly int ConnectionPoolSize = 60;
        public readonly int ReconnectTimeSeconds = 60;
        public readonly string FileName;
        
        /// <summary>
        /// Returns only the last segment of FileName: C:\db\faces.fdb gives faces.fdb, while
        /// DirName gives C:\db.
        /// </summary>
        public string FileFullName => System.IO.Path.GetFileName(this.FileName);
       
        public string DirName => System.IO.Path.GetDirectoryName(this.FileName);
        

        public DatabaseConfigEx(string fileName, Settings.GeneralSettings settings, DatabaseConfig configSysDB)
        {
            this.FileName = fileName;

            // With null settings the constructor stops here, so every connection field keeps its
            // default, IsUseSystemDBConfig stays true and configSysDB is never read.
            if (settings == null)
            {
                return;
            }

            // When dedicated, only the general settings are read (the address trimmed) and
            // configSysDB may be null; otherwise configSysDB must be non-null. ConnectionPoolSize
            // and ReconnectTimeSeconds keep their defaults either way.
            var isCustomSettings = settings.IsDedicated;

            this.Ip = isCustomSettings ? settings.IpAddress.Trim() : configSysDB.Ip;
            this.Port = isCustomSettings ? settings.Port : configSysDB.Port;
            this.User = isCustomSettings ? settings.User : configSysDB.User;
            this.Password = isCustomSettings ? settings.Password : configSysDB.Password;
            this.IsUseSystemDBConfig = !isCustomSettings;
        }
    }
}
