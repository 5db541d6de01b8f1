using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AccessEvents
{
    /// <summary>
    /// TransactionService — Loads access transactions from the API.
    /// </summary>
    ///
    internal class TransactionService
    {
        private readonly PagedApiClient _apiClient;

        /// **
        /// * Initializes an instance of the <see cref="TransactionService" /> class.
        /// * Creates a paged client on top of the given sender.
        /// **
        public TransactionService(IRequestSender requestSender)
        {
            _apiClient = new PagedApiClient(requestSender);            
        }
		
		/// **
		/// * Gets the transactions of the given period.
		/// * The result is ordered by event time.
		/// **
		public async Task<List<AccessEvent>> GetTransactionsAsync(
			DateTime startTime, 
			DateTime endTime, 
			CancellationToken cancellationToken)
		{
			const string TransactionListUrl = "/api/transaction/list";
			
			// A null formatted time becomes an empty string, so the parameter is still sent, just
			// with no value.
			var requestParameters = new Dictionary<string, string>
			{
				{ "startDate", EventTimeFormat.FormatEventTime(startTime) ?? "" },
				{ "endDate", EventTimeFormat.FormatEventTime(endTime) ?? "" }       
			};

			var eventsResult = await _apiClient.GetAllPagedDataAsync<AccessEvent>(
				TransactionListUrl,
				requestParameters,
				cancellationToken);
				
			// The items are sorted here after all pages are loaded, so the result is ordered by
			// event time whatever order the pages arrived in.
			return eventsResult
				.OrderBy(eventDto => EventTimeFormat.ParseEventTime(eventDto.EventTime))
				.ToList();
		}
    }
}
