/*
 * Reads the Firebird database password from the file named by the DB_CONFIG environment variable.
 * If the variable is unset, the file is missing, the file has no ISC_PASSWORD entry or an
 * exception occurs, the method returns false with the password left empty.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class FirebirdPasswordProvider : PasswordProviderBase, IDbPasswordProvider
    {
        private readonly Logger logger = AppLog.P5eRGA8CXg("FirebirdPasswordProvider");

        /// <summary>
        /// The greedy capture runs to the last double quote on the matching line, because the dot
        /// does not cross line ends.
        /// </summary>
        private readonly Regex passwordRegex = new Regex(@"ISC_PASSWORD=""(?<password>.*)""");

        public bool TryGetPassword(out string password)
        {
            // Set before any check so every false return leaves an empty string.
            password = string.Empty;
            try
            {
                var dbConfigFile = Environment.GetEnvironmentVariable("DB_CONFIG");
                if (dbConfigFile == null)
                {
                    logger.JKJ57BlyxgT(@"Env variable ""DB_CONFIG"" not assigned, set old password");
                    return false;
                }

                if (!File.Exists(dbConfigFile))
                {
                    logger.VeK570Na9GU($@"File not exist {dbConfigFile}, set old password");
                    return false;
                }

                var config = File.ReadAllText(dbConfigFile);

                var match = passwordRegex.Match(config);
                if (!match.Success)
                {
                    logger.JKJ57BlyxgT($@"Can not parse file: {dbConfigFile}, set old password");
                    return false;
                }
                password = match.Groups["password"].Value;
                logger.VeK570Na9GU(@"Firebird password read successfully");
                return true;
            }
            catch (Exception ex)
            {
                AppLog.ExmRWlpQOA(ex, "Error on get db password");
                return false;
            }
        }
    }
}
