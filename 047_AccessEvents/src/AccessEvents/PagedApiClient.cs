using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AccessEvents
{
    /// <summary>
    /// PagedApiClient — Exposes convenient methods for working with paginated API data.
    /// </summary>
    ///
    /// <remarks>
    /// Solves the problem of removing repetitive pagination logic and unified error handling.
    /// </remarks>
    ///
    internal class PagedApiClient
    {
        private readonly IRequestSender _requestSender;

        /// **
        /// * Initializes an instance of the <see cref="PagedApiClient" /> class.
        /// * Keeps the sender used for the HTTP requests.
        /// **
        public PagedApiClient(IRequestSender requestSender)
        {
            _requestSender = requestSender;
        }
		
		/// <summary>
        /// * Loads all pages and collects the items of type T.
        /// * Used for generic data extraction from the HTTP response.
        /// </summary>		
        public async Task<List<T>> GetAllPagedDataAsync<T>(
            string requestUrl,
            Dictionary<string, string> requestParameters,
            CancellationToken cancellationToken)
        {
            var allResults = new List<T>();
            int currentPage = 1;
            // Fixed page size; the loop compares each page's count with this value to find the
            // last page.
            int perPage = 10; 

            while (true)
            {
                // Checked before each page request, so a cancelled token stops paging before the
                // next call.
                cancellationToken.ThrowIfCancellationRequested();

                var pageResults = await GetPagedDataAsync<T>(
                    requestUrl,
                    currentPage,
                    perPage,
                    requestParameters,
                    cancellationToken);

                allResults.AddRange(pageResults);

                // A short page ends the loop, so a total that is an exact multiple of 10 costs one
                // extra request returning an empty page.
                if (pageResults.Count < perPage)
                    break;

                currentPage++;
            }

            return allResults;
        }

        /// <summary>
        /// * Gets data with explicit pagination.
        /// * Constructs the pagination URL and deserializes the response.
        /// </summary>
        private async Task<List<T>> GetPagedDataAsync<T>(
            string requestUrl,
            int pageNumber,
            int pageSize,
            Dictionary<string, string> requestParameters,
            CancellationToken cancellationToken)
        {
            var parameters = new Dictionary<string, string>
            {
                { "pageNo", $"{pageNumber}" },
                { "pageSize", $"{pageSize}" }
            };

            // Caller parameters are applied after the paging keys, so a caller's "pageNo" or
            // "pageSize" replaces them.
            foreach (var requestParameter in requestParameters)
                parameters[requestParameter.Key] = requestParameter.Value;

            string query;
            // FormUrlEncodedContent is used only to percent-encode the pairs into a query string,
            // e.g. "pageNo=2&pageSize=10&startDate=...".
            using (var content = new FormUrlEncodedContent(parameters))
            {
                query = await content.ReadAsStringAsync();
            }

            // The URL must carry no query of its own, or a second "?" is appended.
            string paginatedUrl = requestUrl + "?" + query;

            string responseString = await _requestSender.SendAsync(paginatedUrl, cancellationToken);

            try
            {
                return JsonConvert
                    .DeserializeObject<ApiResponse<T>>(responseString)
                    ?.Data ?? new List<T>();
            }
            catch (JsonReaderException jsonReaderException)
            {
                throw new ResponseParseException(responseString, jsonReaderException);
            }
        }
    }
}
