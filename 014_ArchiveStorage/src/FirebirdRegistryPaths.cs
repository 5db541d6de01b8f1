/*
 * Provides one shared registry path under HKLM for locating installed Firebird server instances.
 */
namespace ArchiveStorage
{
	internal class FirebirdRegistryPaths
	{
		/// <summary>
		/// Static readonly, so the path is built once when the class initializes and never changes
		/// afterward.
		/// </summary>
		public static readonly string InstancesKeyPath = ObjectCloner.RegistryKeyReader.GetSoftwareKeyPath("Firebird Project\\Firebird Server\\Instances\\", CommonTools.RegistryKey.RegistryKeyLocation.Hklm);
	}
}
