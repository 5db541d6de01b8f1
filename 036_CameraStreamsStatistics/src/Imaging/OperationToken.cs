namespace Imaging
{
	/// <summary>
	/// Token of one validated operation, handed to the request checks of RequestAuthorizer; the
	/// checks read nothing from it.
	/// </summary>
	public sealed class OperationToken
	{
	}
}
