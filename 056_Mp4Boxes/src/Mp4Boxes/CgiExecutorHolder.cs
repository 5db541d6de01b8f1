/*
 * Holds one shared CgiCommandExecutor that logs failures and returns null instead of throwing.
 */
namespace Mp4Boxes
{
    public static class CgiExecutorHolder
    {
        public static IWebRequestClient GetDefault()
        {
            return cgiCommandExecutor;
        }

        private static readonly IWebRequestClient cgiCommandExecutor = new CgiCommandExecutor(false);
    }
}
