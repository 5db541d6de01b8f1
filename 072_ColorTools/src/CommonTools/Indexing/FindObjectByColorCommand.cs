/*
 * A serializable find-objects command that searches by a set of colors rather than a pattern
 * block; the colors are stored as ARGB integers and rebuilt whenever they are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Gardalor.Analysis;
using SerializationMarkers;

namespace CommonTools.Indexing
{
    [Serializable]
    [ProtocolMessage]
    [ArchiveMarker]
    public class FindObjectByColorCommand : FindObjectsCommand
    {
        private readonly int[] _colors;

        /// <summary>
        /// The base receives zero block width, height and stride and null bytes, so the block
        /// fields carry nothing for this command.
        /// </summary>
        public FindObjectByColorCommand(PossibleClasses objectType, ICollection<Color> colors)
            : base(objectType, 0, 0, null, 0)
        {
            _colors = new int[colors.Count];
            var i = 0;
            foreach (var color in colors)
            {
                _colors[i] = color.ToArgb();
                i++;
            }
        }

        /// <summary>
        /// Each read builds a new list, so changing that list does not change the command.
        /// </summary>
        public ICollection<Color> Colors
        {
            get { return GetColors(); }
        }

        private List<Color> GetColors()
        {
            var res = new List<Color>(_colors.Length);
            foreach (var c in _colors)
            {
                var color = Color.FromArgb(c);
                res.Add(color);
            }
            return res;
        }
    }
}
