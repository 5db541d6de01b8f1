/*
 * Serializes a response to JSON through ServerCore.JsonHelper, then passes the text through Wrap,
 * which subclasses override to decorate it.
 */
namespace RequestProcessors
{
	internal class JsonFormatter : ResponseFormatter
	{
		public override string Serialize(object data)
		{
			var d = ServerCore.JsonHelper.Serialize(data, true);
			return Wrap(d);
		}

		protected virtual string Wrap(string json)
		{
			return json;
		}

		public override string GetContentType()
		{
			return "application/json";
		}
	}
}
