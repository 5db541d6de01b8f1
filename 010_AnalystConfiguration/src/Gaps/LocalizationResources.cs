using System;
namespace LocalizationResources
{
    public static class ErrorMessages
    {
        // <gen>
        public static string AuthorizationFailed() { throw new NotImplementedException(); }
        public static string AccessDenied() { throw new NotImplementedException(); }
        // </gen>
    }
}
