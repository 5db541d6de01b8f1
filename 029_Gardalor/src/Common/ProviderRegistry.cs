namespace Gardalor.Common
{
	public static class ProviderRegistry
	{
		public sealed class ProviderHandle
		{
			private static readonly ProviderHandle Default = new ProviderHandle();

			public static ProviderHandle GetDefault()
			{
				return Default;
			}
		}
	}
}
