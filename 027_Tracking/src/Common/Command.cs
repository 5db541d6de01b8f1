/*
 * Serializable command wrapper that stores its CommandType as an int and casts it back on every
 * read.
 */
using Gardalor.Analysis.TrackerNS;
using System;

namespace Tracking.Common
{
    [Serializable]
    [IsZkAttribute]
    public class Command
    {
        private readonly int _type;

        public Command(CommandType type)
        {
            _type = (int)type;
        }

        public CommandType Type => (CommandType) _type;
    }
}
