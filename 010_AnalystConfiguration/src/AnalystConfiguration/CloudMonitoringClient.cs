/*
 * Sends a snapshot of monitored servers to a monitoring service as a JSON POST, authenticating
 * with the user name and a hex SHA-1 digest of the password instead of the password itself.
 * SendMonitoringInfoAsync builds the payload, chooses the endpoint path by whether a proxy is
 * enabled, and posts it with a new HttpClient on every call.
 */
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Gardalor.Monitoring;
using Gardalor.Util;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
	
	internal class CloudMonitoringClient : IMonitoringInfoSender
	{
		
		public async Task SendMonitoringInfoAsync(MonitoringStructureInfo structureInfo, Gardalor.Config.MonitoringInfo monitoringInfo, string baseUrl)
		{
			string text = HashPassword(monitoringInfo);
			string value = JsonConvert.SerializeObject(new SerializedDataWithAuth<MonitoringStructureInfo>(monitoringInfo.MonitoringUserName, text, structureInfo));
			// With a proxy enabled the path drops the "api/" prefix, so the proxy and a direct
			// server are reached at different relative paths.
			string path = (monitoringInfo.ProxySettings.IsProxyServerEnabled ? "SaveMonitoringServers" : "api/SaveMonitoringServers");
			string getMonitoringServersUrl = UrlHelper.CombineUrl(baseUrl, path);
			using HttpClient httpClient = new HttpClient();
			StringContent content = new StringContent(value, Encoding.UTF8, "application/json");
			await httpClient.PostAsync(getMonitoringServersUrl, content).ConfigureAwait(continueOnCapturedContext: false);
		}

		
		private static string HashPassword(Gardalor.Config.MonitoringInfo monitoringInfo)
		{
			using SHA1Managed sHA1Managed = new SHA1Managed();
			byte[] bytes = Encoding.UTF8.GetBytes(monitoringInfo.MonitoringPass);
			byte[] source = sHA1Managed.ComputeHash(bytes);
			// Each byte becomes two lowercase hex digits, so the 20-byte SHA-1 digest always
			// yields a 40-character string.
			return string.Join("", source.Select((byte b) => b.ToString("x2")).ToArray());
		}
	}
}
