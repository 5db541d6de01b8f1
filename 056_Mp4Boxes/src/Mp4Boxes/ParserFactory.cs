/*
 * Creates a parser of the requested type and starts it with Parse, so the caller gets a parser
 * already bound to its input stream.
 */
using System;
using System.Data;

namespace Mp4Boxes
{
    /// <summary>
    /// Фабрика, производящая создание парсера.
    /// </summary>
    public class ParserFactory : IEntityFactory
    {
        public TParser CreateEntity<TParser>(ParserParametersBase parameters)
            where TParser : class, ITransportParser, new()
        {
            TParser parser = Activator.CreateInstance<TParser>();

            // The instance already exists at this point; null parameters throw here, before Parse
            // is reached.
            if (parameters == null)
                throw new NoNullAllowedException("Not specified parameters for creating a parser");

            parser.Parse(parameters);

            return parser;
        }
    }
}
