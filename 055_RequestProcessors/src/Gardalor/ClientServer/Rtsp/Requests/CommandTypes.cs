/*
 * RTSP request commands numbered from zero, with HTTP GET and POST set apart at 1000 and 1001.
 */
namespace Gardalor.ClientServer.Rtsp.Requests
{
    internal enum CommandTypes
    {
        Unknown,
        Options,
        Describe,
        Setup,
        Play,
        Pause,
        Teardown,
        
        GetParameter,
        
        HttpGet = 1000,
        HttpPost = 1001
    }
}
