/*
 * Builds a map from each parser type to the type of its parameters object, once in a static
 * constructor, and exposes it through ParserRegistry.Instance.
 */
using System;
using System.Collections.Generic;
using Basic.Parsing.TransportLevel;

namespace Mp4Boxes
{
	public static class ParserRegistry
	{
		public static ParserTypeMap Instance { get; private set; }

		static ParserRegistry()
		{
			Instance = new ParserTypeMap();
			
			Instance.Register(ParserType.SingleParserV3, typeof(StreamParseContext));
			Instance.Register(ParserType.RtpParser, typeof(RtpParserParameters));
			Instance.Register(ParserType.PatternParser, typeof(PatternParameters));
			Instance.Register(ParserType.HttpPayloadParser, typeof(SerializableParserParameters));
		}
	}

	public class ParserTypeMap
	{
		private readonly Dictionary<ParserType, Type> _parsers = new Dictionary<ParserType, Type>();

		/// <summary>
		/// Looking up a parser type that was never registered throws KeyNotFoundException.
		/// </summary>
		public Type this[ParserType type] => _parsers[type];

		/// <summary>
		/// Registering the same parser type twice throws ArgumentException, because Dictionary.Add
		/// rejects duplicate keys.
		/// </summary>
		public void Register(ParserType type, Type cacheType) => _parsers.Add(type, cacheType);
	}
}
