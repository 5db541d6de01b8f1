/*
 * Pairs a main and an extended database config and derives IsSingleDB from the main one alone: it
 * is true when that config uses dedicated settings rather than the system config, which must not
 * be null.
 */
namespace FaceRecognition
{
    public class DatabaseConfigSeparateEx
    {
        public readonly DatabaseConfigEx DBConfigEx;
        public readonly DatabaseConfigEx DBExtendedConfigEx;
        public readonly bool IsSingleDB;

        public DatabaseConfigSeparateEx(DatabaseConfigEx config, DatabaseConfigEx extendedConfig)
        {
            this.DBConfigEx = config;
            this.DBExtendedConfigEx = extendedConfig;
            this.IsSingleDB = !config.IsUseSystemDBConfig;
        }
    }
}
