/*
 * Lists the LDAP result codes that ParseErrorCode recognises in bind error messages.
 */
namespace Common.NetCore.Debian.ActiveDirectory
{
	internal enum LdapErrorCode
	{
		Success = 0,

		WrongCredentials = 49,

		DomainUnavaliable = 52,

		UnknowError = 80
	}
}
