/*
 * Lists the outcomes of a key login: success, expired key, or error.
 */
namespace ServerCore.Protection;

internal enum KeyLoginStatus
{
    Success,
    KeyExpired,
    Error
}
