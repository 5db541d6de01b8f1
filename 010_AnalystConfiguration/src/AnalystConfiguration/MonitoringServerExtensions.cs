/*
 * Finds the servers a config wants monitored that the monitoring service does not yet list. The
 * configured monitoring password is hashed with SHA-1 into lowercase hex. A GetAllInfo URL is
 * built from the configured address, the login and that hash, and the response is fetched over
 * HTTP and deserialized. The server ids it lists are collected into a set. GetMonitorServersToAdd
 * returns the configured ids missing from that set, or null when the query failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using Gardalor.Monitoring;
using Gardalor.Config;
using Gardalor.Util;
using AppEnvironment;

namespace AnalystConfiguration
{
    public static class MonitoringServerExtensions
    {
        /// <summary>
        /// Null means the monitoring query failed; an empty list means every configured server is
        /// already present. The order and any duplicates of ServerForMonitoring are kept.
        /// </summary>
        public static List<Guid> GetMonitorServersToAdd(this CommonConfig commonConfig)
        {
            var serversToAdd = new List<Guid>();
            //Шифруем пароль к монитору, т.к при запросе состояния серверов мы используем генерируемый мониторингом хэш
            var monitoringHashPass = SHA1(commonConfig.MonitoringInfo.MonitoringPass);
            var serversInMonitoring =
                GetServerFromMonitoring(commonConfig.MonitoringInfo.MonitoringUrl, commonConfig.MonitoringInfo.MonitoringUserName, monitoringHashPass);
            if (serversInMonitoring == null)
            {
                return null;
            }
            foreach (var monitoringServer in commonConfig.MonitoringInfo.ServerForMonitoring)
            {
                if(!serversInMonitoring.Contains(monitoringServer))
                {
                    serversToAdd.Add(monitoringServer);
                }
            }
            return serversToAdd;
        }

        /// <summary>
        /// Each of the 20 hash bytes becomes two lowercase hex digits, so the result is always 40
        /// characters; for example, byte 0x0A gives "0a".
        /// </summary>
        private static string SHA1(string str)
        {
            string result;
            using (var sha = new SHA1Managed())
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(str);
                var hash = sha.ComputeHash(bytes);
                result = String.Join("", hash.Select(b => b.ToString("x2")).ToArray());
            }
            return result;
        }

        private static HashSet<Guid> GetServerFromMonitoring(string monitoringServerUrl, string user, string pass)
        {
            // Any failure, from the HTTP call, the blocking Result waits or deserialization, is
            // logged and becomes null, so the caller can tell it apart from an empty list.
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    //Фомирует строчку в виде http://<host>:8889/api/GetAllInfo?login=<login>&pass=<hash>
                    var url = GetGetAllInfoUrl(monitoringServerUrl, user, pass);
                    using (var request = client.GetAsync(url))
                    {
                        var monitoringInfo = RemoteClientLookup.Deserialize<MonitoringStructureInfo>(request.Result.Content.ReadAsStringAsync().Result);
                        var serversIdHashSet = new HashSet<Guid>();
                        foreach (var monitorServer in monitoringInfo.Servers)
                        {
                            serversIdHashSet.Add(monitorServer.ServerId);
                        }
                        return serversIdHashSet;
                    }
                }
            }
            catch (Exception ex)
            {
                StorageLoggers.ErrorLogger().Error(ex, "Error when receiving a list of monitoring servers");
                return null;
            }
        }

        private static string GetGetAllInfoUrl(string url, string login, string password)
        {
            // 8889 is the default port handed to UrlHelper.
            var port = UrlHelper.GetPortFromUrl(url, 8889);
            var host = UrlHelper.GetHostFromUrl(url);
            if (!host.Contains("http://"))
            {
                host = "http://" + host;
            }
            return
                string.Format("{0}:{1}/api/GetAllInfo?login={2}&pass={3}",
                    host, port, login, password); 
        }
    }
}
