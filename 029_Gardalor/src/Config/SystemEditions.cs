namespace Gardalor.Config
{
	/// <summary>
	/// The edition of the server software the licence grants; Lite, Basic and Standard limit what
	/// the REST configuration may change.
	/// Server may join Lite servers in one system (the client's config validation).
	/// </summary>
	public enum SystemEditions
	{
		Unknown = 0,
		Lite = 1,
		Basic = 2,
		Standard = 3,
		Professional = 4,
		Ultimate = 5,
		Server = 6,
		Max = 7,
		Start = 8
	}
}
