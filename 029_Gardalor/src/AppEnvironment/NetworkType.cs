namespace AppEnvironment
{
    /// <summary>The network a client reaches the server over.</summary>
    public enum NetworkType
    {
        Local,
        Public,
        Internet
    }
}
