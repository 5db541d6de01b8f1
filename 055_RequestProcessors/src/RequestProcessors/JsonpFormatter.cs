/*
 * Builds a JSONP reply by wrapping the JSON in a call to the function named by the callback
 * argument.
 */
namespace RequestProcessors
{
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

    internal class JsonpFormatter : JsonFormatter
	{
		/// <summary>
		/// Accepts only dotted identifier paths such as app.onData. Anything else, or a missing
		/// callback, falls back to jsonMethod.
		/// </summary>
		private static readonly Regex CallbackNamePattern = new Regex(
			@"^[A-Za-z_$][0-9A-Za-z_$]*(\.[A-Za-z_$][0-9A-Za-z_$]*)*$",
			RegexOptions.CultureInvariant);

		private readonly string callbackName;

		public JsonpFormatter(Dictionary<string, string> args)
		{
			if (!args.TryGetValue("callback", out callbackName)
				|| callbackName == null
				|| !CallbackNamePattern.IsMatch(callbackName))
			{
				callbackName = "jsonMethod";
			}
		}

		protected override string Wrap(string json)
		{
			return callbackName + "( \n " + json + " \n);";
		}

		public override string GetContentType()
		{
			return "application/javascript";
		}
	}
}
