extern alias rp055;
using System;
using Xunit;
using gcs = rp055::Gardalor.ClientServer;

namespace Tests.RequestProcessors
{
    // Servers started one after another (their ports are the first free ones).
    [Collection("Licensing")]
    public class ServerRequestPortTests
    {
        /// <summary>
        /// The running server registers 055's processors: over its TCP request port, the configure-rights check
        /// signs in the config's users (a group with configure rights passes, another is denied), and a request
        /// that needs a licence is refused without a key; the policy file comes over HTTP on the same port.
        /// </summary>
        [Fact]
        public void TheRunningServerAnswersFrom055sProcessors()
        {
            const string groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup>" +
                                  "<UserGroup><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></UserGroup></UserGroups>";
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User>" +
                                 "<User><Name>guest</Name><Group><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></Group><PassHash>pw</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users).Replace("<UserGroups />", groups)))
            {
                Assert.Empty(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "op", Password = "pw" } }));
                var denied = Assert.Single(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "guest", Password = "pw" } }));
                Assert.IsType<rp055::ServerCore.ServerAccessDeniedException>(denied);
                Assert.Equal("Incorrect login or password",
                    ((Exception)Assert.Single(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "op", Password = "x" } }))).Message);
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new gcs.ServerConfigurationInfoRequest()))).Message);
                Assert.Contains("<allow-access-from domain=\"*\" />", server.Http("/crossdomain.xml"));   // HTTP, same port
            }
        }
    }
}
