using System;

namespace App.Client
{
    /// <summary>
    /// The server's command line: -instance N (a numbered instance, which the instance guard lets
    /// run beside others), -port N and -sslport N (client ports instead of the configured ones),
    /// -gatewayport N, and -nvr. An option that is not given keeps -1 (gateway port 0); Create
    /// gives null when a number does not parse.
    /// </summary>
    internal class CommandLineArgs
    {
        public int ServerInstance { get; private set; } = -1;

        public int ServerPort { get; private set; } = -1;

        public int ServerSslPort { get; private set; } = -1;

        public int GatewayPort { get; private set; }

        public bool NvrFlag { get; private set; }

        public static CommandLineArgs Create()
        {
            var args = Environment.GetCommandLineArgs();
            return Parse(args, 1);
        }

        internal static CommandLineArgs Parse(string[] args, int first)
        {
            var result = new CommandLineArgs();
            for (var i = first; i < args.Length; i++)
            {
                var arg = args[i];
                if (arg.Length < 2 || (arg[0] != '-' && arg[0] != '/'))
                    continue;
                var name = arg.Substring(1).ToLowerInvariant();
                if (name == "nvr")
                {
                    result.NvrFlag = true;
                    continue;
                }

                if (name != "instance" && name != "port" && name != "sslport" && name != "gatewayport")
                    continue;
                if (i + 1 >= args.Length || !int.TryParse(args[i + 1], out var value))
                {
                    AppServices.Logger.LogError("The command line option " + arg + " needs a number.");
                    return null;
                }

                i++;
                switch (name)
                {
                    case "instance": result.ServerInstance = value; break;
                    case "port": result.ServerPort = value; break;
                    case "sslport": result.ServerSslPort = value; break;
                    default: result.GatewayPort = value; break;
                }
            }

            return result;
        }
    }
}
