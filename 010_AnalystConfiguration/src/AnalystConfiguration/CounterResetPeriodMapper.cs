/*
 * Converts between a counter reset interval given in hours and the CntResetPeriodType enum, using
 * one fixed table for both directions. Only 0, 12, 24 and 168 hours are accepted. 0 maps to
 * NeverCnt.
 */
using System.Collections.Generic;
using System.Linq;

using Gardalor.Analysis.TrackerNS;

using Gardalor.Rest.Exceptions;

namespace AnalystConfiguration {
	internal class CounterResetPeriodMapper {
		private static readonly Dictionary<int, CntResetPeriodType> _hoursToType = new Dictionary<int, CntResetPeriodType>()
		                                                                           {
			                                                                           { 0, CntResetPeriodType.NeverCnt },
			                                                                           { 12, CntResetPeriodType.T12hour },
			                                                                           { 24, CntResetPeriodType.T24hour },
			                                                                           { 7 * 24, CntResetPeriodType.Week }
		                                                                           };

		/// <summary>
		/// Example: 24 returns T24hour, while 48 is not a key and throws.
		/// </summary>
		public CntResetPeriodType FromHour( int hour ) {
			if( !_hoursToType.ContainsKey( hour ) )
				throw new RestParsingException( "IntervalInHours should be 0, 12, 24 or 168" );
			return _hoursToType[hour];
		}

		public int GetIntervalInHours( CntResetPeriodType val ) {
			// A reverse lookup by linear scan. A type missing from the table yields the default
			// pair, whose key is 0, the same as NeverCnt.
			return _hoursToType.FirstOrDefault( kvp => kvp.Value == val ).Key;
		}
	}
}
