/*
 * Lists the protection branches, with Unknown as the default zero value.
 */
namespace ServerCore.Protection;

internal enum ProtectionBranch
{
    Unknown,
    Guardant,
    HaspOld,
    HaspNew,
    NetworkHasp
}
