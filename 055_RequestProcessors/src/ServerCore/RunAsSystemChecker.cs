namespace ServerCore
{
    /// <summary>Whether the server runs under the system account: root here (029 PrivilegeChecker).</summary>
    public static class RunAsSystemChecker
    {
        public static bool IsAppRunAsSystem() => ServiceHosting.PrivilegeChecker.IsAdministrator();
    }
}
