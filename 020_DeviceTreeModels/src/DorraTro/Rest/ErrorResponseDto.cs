/*
 * Holds the "error" text that failed responses carry in their JSON body.
 */
using Newtonsoft.Json;

namespace DorraTro.Rest
{
	class ErrorResponseDto
	{
		[JsonProperty("error")]
		public string Error { get; set; }
	}
}
