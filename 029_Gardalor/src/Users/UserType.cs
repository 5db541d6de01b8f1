namespace Gardalor
{
    /// <summary>Who a set of credentials belongs to.</summary>
    public enum UserType
    {
        User,
        SuperUser,
        LocalServer,
        RemoteServer,
        CloudUser
    }
}
