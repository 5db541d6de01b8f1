namespace Imaging
{
	/// <summary>
	/// Content types of the gateway's streamed answers; the multipart ones use the part boundary
	/// of DateParser.BuildPartHeader.
	/// </summary>
	public static class ContentTypes
	{
		public const string MultipartMixed = "multipart/mixed; boundary=" + DateParser.Boundary;
		public const string MultipartMixedReplace = "multipart/x-mixed-replace; boundary=" + DateParser.Boundary;
	}
}
