/*
 * Discards every message passed to IMessageSink.Write.
 */
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
namespace ActiveDirectoryAuth
{
    internal class NoOpMessageSink : IMessageSink
    {
        void IMessageSink.Write(string message)
        {
        }
    }
}
