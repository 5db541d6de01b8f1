namespace Gardalor.Config
{
	/// <summary>
	/// The edition of the server software the licence grants; Lite, Basic and Standard limit what
	/// the REST configuration may change.
	/// </summary>
	public enum SystemEditions
	{
		Unknown = 0,
		Lite = 1,
		Basic = 2,
		Standard = 3,
		Professional = 4,
		Ultimate = 5
	}
}
