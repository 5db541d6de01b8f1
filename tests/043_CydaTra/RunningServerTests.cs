using System;
using System.Threading;
using CydaTra;
using Xunit;

namespace Tests.CydaTraClient
{
    public class RunningServerTests
    {
        /// <summary>
        /// 043 against the running server on its client port (the -port it is given; 043 calls the server's configured
        /// port): the login reaches 010's configex processor, which is refused behind the licence check (no key here), so
        /// the jobs that start from the loaded config (archive fragments, PTZ, live /data, multi-server) cannot start; their
        /// routes answer as the server has them: ptz, session_keep_alive, delete_session refused behind the licence after
        /// the sign-in, as is data; archivefragments goes to the server's gateway, which this server's settings do not name.
        /// </summary>
        [Fact]
        public void TheClientsRequestsReachTheRunningServerAndAreRefusedBehindTheLicence()
        {
            const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users)))
            {
                var mgr = PlatformDependentCreator.Instance.GetBrirarelManager();
                ConfigLoadedEventArgs got = null;
                var done = new ManualResetEventSlim();
                mgr.ConfigLoadedEvent += (s, a) => { got = a; done.Set(); };
                mgr.GetConfigAsync("127.0.0.1", server.ServerPort.ToString(), "operator", "", "secret", 0);
                Assert.True(done.Wait(20000), "no config answer");
                Assert.Equal(ConfigLoadedEventArgs.StatusResult.Fail, got.Result);
                Assert.Null(mgr.ServerConfig);

                var query = "?login=operator&password=secret&usertype=internal&sessionid=" + Guid.NewGuid();
                Assert.Contains("License error", server.Http("/configex" + query + "&whoami=webclient"));
                Assert.Contains("Incorrect login or password", server.Http("/configex?login=operator&password=wrong"));
                foreach (var route in new[] { "/ptz", "/session_keep_alive", "/delete_session", "/data" })
                    Assert.Contains("License error", server.Http(route + query + "&channelid=" + Guid.NewGuid()));
                Assert.Contains("SymeZo not found", server.Http("/archivefragments" + query));
            }
        }
    }
}
