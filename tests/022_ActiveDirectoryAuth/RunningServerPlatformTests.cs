extern alias rp055;
using System;
using System.IO;
using Xunit;
using gcs = rp055::Gardalor.ClientServer;

namespace Tests.ActiveDirectoryAuth
{
    // Servers started one after another (their ports are the first free ones).
    [Collection("Licensing")]
    public class RunningServerPlatformTests
    {
        /// <summary>
        /// The running server (045 exe, -instance 45) signs a directory user in through 022: with the directory server's
        /// address in its settings file (DebugParams.xml beside the exe: slapd on 127.0.0.1:3389), alice binds with her
        /// password and gets the config's directory group she is a member of (operators, in a group that may configure);
        /// a wrong password is refused.
        /// </summary>
        [Fact]
        public void TheRunningServerSignsADirectoryUserInThroughTheDirectory()
        {
            const string settings = "<DebugParams><DebugServerParams><ActiveDirectoryParams><Host>127.0.0.1</Host><Port>3389</Port>" +
                                    "<DomainDistinguishedName>dc=example,dc=org</DomainDistinguishedName></ActiveDirectoryParams></DebugServerParams></DebugParams>";
            const string admins = "<Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group>";
            const string users = "<Users><User xsi:type=\"ActiveDirectoryGroup\"><Name>operators</Name>" + admins +
                                 "<GroupName>operators</GroupName><ObjectSid>S-1-5-21-1-2-3-2001</ObjectSid></User></Users>";
            const string groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup></UserGroups>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users).Replace("<UserGroups />", groups), 45,
                       app => File.WriteAllText(Path.Combine(app, "DebugParams.xml"), settings)))
            {
                Func<string, object[]> checkAlice = password => server.Ask(new gcs.CheckCanConfigureCommand
                {
                    AuthInfo = new Gardalor.AuthInfo { UserName = "cn=alice,dc=example,dc=org", Password = password, IsExternalUser = true }
                }).ToArray();
                Assert.Empty(checkAlice("alice-pw"));
                Assert.Equal("Incorrect login or password", ((Exception)Assert.Single(checkAlice("wrong"))).Message);
            }
        }
    }
}
