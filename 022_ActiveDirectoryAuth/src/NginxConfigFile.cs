/*
 * Reads and writes the nginx configuration file named by the NGINX_CONFIG_FILE environment
 * variable, mapping it to a VolumeRecord. Save generates the whole file from a template: a TLS
 * server block proxying to one local port, and a plain HTTP block proxying its root and /webapi/
 * paths to two more. Load recovers the values by matching that same generated text with regular
 * expressions, so the template and the patterns have to change together.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace ActiveDirectoryAuth
{
    internal class NginxConfigFile
    {
        [NotNull]
        private string GetConfigurationPath() => Environment.GetEnvironmentVariable("NGINX_CONFIG_FILE");

        [NotNull]
        public VolumeRecord Load() 
        {
            var content = File.ReadAllText(GetConfigurationPath());

            // Each port reader calls int.Parse on its group, so a file without the expected
            // section throws FormatException rather than yielding a default.
            var externalHttpPort = GetExternalHttpPort(content);
            var externalHttpsPort = GetExternalHttpsPort(content);
            var networkServerPort = GetNetworkServerPort(content);
            var webApiServerPort = GetWebApiServerPort(content);
            var sslCertificatePath = GetSslCertificatePath(content);
            var sslCertificateKeyPath = GetSslCertificateKeyPath(content);
            var proxySecureConnectionParam = GetProxySecureConnectionParam(content);

            return new VolumeRecord(externalHttpPort, externalHttpsPort, networkServerPort, webApiServerPort,
                sslCertificatePath, sslCertificateKeyPath, proxySecureConnectionParam);
        }

        public void Save([NotNull] VolumeRecord file)
        {
            // The file holds two copies of both server blocks, IPv4 first and IPv6 second. Every
            // reader in Load takes the first match, which lies in the IPv4 copy.
            var httpPart = GetHttpsConfigurationPart(file, false);
            var httpsPart = GetHttpsConfigurationPart(file, true);

            var fileContent = httpPart + " " + Environment.NewLine + Environment.NewLine + httpsPart;
            File.WriteAllText(GetConfigurationPath(), fileContent);
        }

        [NotNull]
        private string GetHttpsConfigurationPart([NotNull] VolumeRecord file, bool includeIpv6)
        {
            var sslParam = string.Empty;
            // Certificate paths are written only when IsComplete is true; otherwise Load finds no
            // ssl_certificate lines and returns empty strings for both paths.
            if (file.IsComplete())
            {
                sslParam = $"ssl_certificate {file.DevicePath()}; \n" +
                           $"ssl_certificate_key {file.DeviceName()};";
            }

            var proxySecureConnectionParam = string.Empty;
            // Only the TLS server block's location adds this id to the query string as
            // NginxSecureConnection, and NginxService.IsSecureConnection compares it with the id
            // stored in the file.
            if (file.HasUniqueId())
            {
                proxySecureConnectionParam = string.Format("set $args $args&{0}={1}; \n", "NginxSecureConnection", file.UniqueId());
            }

            // Only the IPv4 form, such as listen 443, fits the \w+ group in GetExternalHttpsPort;
            // the [::]: form cannot match it.
            var externalHttpsListen = includeIpv6
                ? $"listen [::]:{file.MinorNumber()}"
                : $"listen {file.MinorNumber()}";

            var externalHttpListen = includeIpv6
                ? $"listen [::]:{file.MajorNumber()}"
                : $"listen {file.MajorNumber()}";
            // Without certificates the TLS listen is written commented out (Load still reads its port), and
            // the TLS block listens on the HTTP port instead, where the HTTP block is the default server.
            if (!file.IsComplete())
            {
                externalHttpsListen = "#" + externalHttpsListen;
                // For example, with MajorNumber 80 and MinorNumber 443, the IPv4 copy gets #listen
                // 443 ssl http2 default_server; and then listen 80; in the TLS block, plus listen
                // 80 default_server; in the HTTP block.
                sslParam = externalHttpListen + ";";
                externalHttpListen += " default_server";
            }

            // X-Forwarded-For gets the remote port appended, and the IPv6 copy brackets the
            // address part, giving [address]:port.
            var externalPortVariableValue = includeIpv6
                ? "[$proxy_add_x_forwarded_for]:$remote_port"
                : "$proxy_add_x_forwarded_for:$remote_port";

            // The comment lines # SSL configuration, # Server Http location, # NetworkServer
            // location and # WebApiServer location are anchors for the regexes in Load. The TLS
            // block proxies to MajorNumber, which GetExternalHttpPort reads back from this
            // proxy_pass line.
            return @"# Brirarel server configuration 
# 
server { 
#set client_max_body_size 0 disables checking of client request body size, fix 413 Request Entity Too Large# 
client_max_body_size 0; 
#Disable proxy buffering for proxy response immediately to client. Necessary for correct processing StreamedRequestProcessors# 
proxy_buffering  off; 
# 
# SSL configuration 
# 
" + externalHttpsListen + @" ssl http2 default_server; 
# SSL certificate configuration 
" + sslParam + @" 
server_name _; 
# Server Http location 
location / { 
" + string.Format("proxy_pass        http://127.0.0.1:{0}; \n", file.MajorNumber()) + proxySecureConnectionParam + @"proxy_http_version 1.1; 
proxy_set_header   Upgrade $http_upgrade; 
proxy_set_header   Connection keep-alive; 
proxy_cache_bypass $http_upgrade; 
proxy_set_header   X-Forwarded-For " + externalPortVariableValue + @"; 
proxy_set_header   X-Forwarded-Proto $scheme; 
proxy_set_header   X-Forwarded-Host $host; 
} 
} 

server { 
#set client_max_body_size 0 disables checking of client request body size, fix 413 Request Entity Too Large# 
client_max_body_size 0; 
# 
" + externalHttpListen + @"; 
server_name _; 
# increase proxy timeout for archive exporting 
proxy_read_timeout 1h; 
proxy_send_timeout 1h; 
# NetworkServer location 
location / { 
" + string.Format("proxy_pass \t\t  http://127.0.0.1:{0}; \n", file.StartSector()) + @"proxy_http_version 1.1; 
proxy_set_header   Upgrade $http_upgrade; 
proxy_set_header   Connection keep-alive; 
proxy_cache_bypass $http_upgrade; 
proxy_set_header   X-Forwarded-For " + externalPortVariableValue + @"; 
proxy_set_header   X-Forwarded-Proto $scheme; 
proxy_set_header   X-Forwarded-Host $host; 
} 

# WebApiServer location 
location /webapi/ { 
" + string.Format("proxy_pass \t\t  http://127.0.0.1:{0}/webapi/; \n", file.EndSector()) + @"proxy_http_version 1.1; 
proxy_set_header   Upgrade $http_upgrade; 
proxy_set_header   Connection keep-alive; 
proxy_set_header   Connection ""Upgrade"" 
;proxy_cache_bypass $http_upgrade; 
proxy_set_header   X-Forwarded-For " + externalPortVariableValue + @"; 
proxy_set_header   X-Forwarded-Proto $scheme; 
proxy_set_header   X-Forwarded-Host $host; 
} 
} 
";
        }

        private int GetExternalHttpPort([NotNull] string content)
        {
            var regex = new Regex(@"# Server Http location(\s*)location / {(\s*)proxy_pass (\s*) http://127.0.0.1:(?<externalHttpPort>\w+);");
            var match = regex.Match(content);
            return int.Parse(match.Groups["externalHttpPort"].Value);
        }

        private int GetExternalHttpsPort([NotNull] string content)
        {
            // The (#*) group accepts both listen 443 ssl and #listen 443 ssl.
            var regex = new Regex(@"# SSL configuration(\s*)#(\s*)(#*)listen (?<externalHttpsPort>\w+) ssl");
            var match = regex.Match(content);
            return int.Parse(match.Groups["externalHttpsPort"].Value);
        }

        private int GetNetworkServerPort([NotNull] string content)
        {
            var regex = new Regex(@"# NetworkServer location(\s*)location / {(\s*)proxy_pass (\s*) http://127.0.0.1:(?<networkServerPort>\w+);");
            var match = regex.Match(content);
            return int.Parse(match.Groups["networkServerPort"].Value);
        }

        private int GetWebApiServerPort([NotNull] string content)
        {
            var regex = new Regex(@"# WebApiServer location(\s*)location /webapi/ {(\s*)proxy_pass (\s*) http://127.0.0.1:(?<webApiServerPort>\w+)/webapi/;");
            var match = regex.Match(content);
            return int.Parse(match.Groups["webApiServerPort"].Value);
        }

        [CanBeNull]
        private string GetSslCertificatePath([NotNull] string content)
        {
            // The space after ssl_certificate keeps ssl_certificate_key lines from matching here.
            // The .+ stops at the line end, so the path is everything up to the last semicolon on
            // that line.
            var regex = new Regex(@"ssl_certificate (?<sslCertificatePath>.+);");
            var match = regex.Match(content);
            // A missing line yields an empty string, not null.
            return !match.Success ? string.Empty : match.Groups["sslCertificatePath"].Value;
        }

        [CanBeNull]
        private string GetSslCertificateKeyPath([NotNull] string content)
        {
            var regex = new Regex(@"ssl_certificate_key (?<sslCertificateKeyPath>.+);");
            var match = regex.Match(content);
            return !match.Success ? string.Empty : match.Groups["sslCertificateKeyPath"].Value;
        }

        private Guid GetProxySecureConnectionParam([NotNull] string content)
        {
            // Takes the first occurrence; a value that is not a valid GUID gives Guid.Empty, the
            // same as a missing one.
            var regex = new Regex(@"NginxSecureConnection=(?<proxySecureConnectionParamValue>.+);");
            var match = regex.Match(content);
            if (!match.Success)
            {
                return Guid.Empty;
            }

            return Guid.TryParse(match.Groups["proxySecureConnectionParamValue"].Value, out var proxySecureConnectionParamValue)
                ? proxySecureConnectionParamValue
                : Guid.Empty;
        }
    }
}
