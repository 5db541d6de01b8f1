/*
 * Declares a callback that reports license expiry with a remaining count.
 */
namespace App.Licensing;

public interface ILicenseNotifier
{
    void NotifyExpiry(ulong remaining);
}
