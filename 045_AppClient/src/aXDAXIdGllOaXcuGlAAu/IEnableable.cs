namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>A flag the server's services read and set: whether this server is available (ServerFlagHolder).</summary>
    public interface IEnableable
    {
        bool GetEnabled();

        void SetEnabled(bool value);
    }
}
