/*
 * Names the kinds of data an external HTTP event field can carry.
 */
namespace Gardalor.ClientServer.ExternalHttpInterface
{
    public enum ExternalHttpEventDataType
    {
        Primitive,
        DateTime,
        VarChar,
        Blob,
        String,
        Guid,
        EnumCollection,
        Unknow
    }
}
