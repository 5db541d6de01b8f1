using ExternalSystems.Common;
using Newtonsoft.Json;
using DorraTro.Rest;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeviceTreeModels
{
	internal static class ResponseValidator
	{
		/// <summary>
		/// Ensures HTTP success status code, otherwise throws exception
		/// with error from web interface service.
		/// </summary>
		public static async Task EnsureSuccessAsync(this HttpResponseMessage response)
		{
			// Non-success bodies that are not JSON make deserialization throw before any
			// status-specific exception is raised.
			if (!response.IsSuccessStatusCode)
			{
				var responseResult = await response.Content.ReadAsStringAsync();
				var errorResponse = JsonConvert.DeserializeObject<ErrorResponseDto>(responseResult);

				// Extra info for session exceptions to know what the message means
				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					// A null error message concatenates as empty text, so the exception is still
					// thrown with just the prefix.
					throw new UnauthorizedException("(DorraTro. Error creating login session. Response: " + errorResponse?.Error + ")");
				}

				throw new ApiException("(" + errorResponse?.Error + ")");
			}
		}
	}
}
