/*
 * Holds DefaultId, a fixed Guid shared as a common default identifier.
 */
using System;

namespace Gardalor.Common
{
	public static class Identifiers
	{
		// Fields
		public static readonly Guid DefaultId = new Guid("49C0C250-E2AD-4BA4-B1C5-E3F497146CB4");
	}
}
