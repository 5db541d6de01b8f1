using System;

namespace Gardalor.ActiveDirectory.Exceptions
{
    /// <summary>A failure talking to the directory (the base of the typed directory errors).</summary>
    [Serializable]
    public class ActiveDirectoryException : Exception
    {
        public ActiveDirectoryException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class WrongCredentialsActiveDirectoryException : ActiveDirectoryException
    {
        public WrongCredentialsActiveDirectoryException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class DomainUnavailableActiveDirectoryException : ActiveDirectoryException
    {
        public DomainUnavailableActiveDirectoryException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class UnknownErrorActiveDirectoryException : ActiveDirectoryException
    {
        public UnknownErrorActiveDirectoryException(string message, Exception inner) : base(message, inner) { }
    }
}
