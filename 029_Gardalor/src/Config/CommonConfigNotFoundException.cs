using System;

namespace Gardalor.Config
{
	/// <summary>There is no common config yet.</summary>
	public class CommonConfigNotFoundException : Exception
	{
		public CommonConfigNotFoundException() : base("The common config is not loaded.")
		{
		}
	}
}
