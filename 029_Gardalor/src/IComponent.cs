namespace Gardalor
{
    /// <summary>
    /// A part of the server or the client that the host resolves and hands to others.
    /// </summary>
    public interface IComponent
    {
    }
}
