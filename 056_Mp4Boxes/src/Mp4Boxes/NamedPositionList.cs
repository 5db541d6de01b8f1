/*
 * Wraps an array of named positions so a list can show their names in array order and map a
 * selected list index back to that entry's id.
 */
using System.Linq;

namespace Mp4Boxes
{
    public class NamedPositionList
    {
        private readonly NamedPosition[] _pertCollection;

        public NamedPositionList(NamedPosition[] presets)
        {
            _pertCollection = presets;

        }

        public string[] GetNames()
        {
            return _pertCollection.Select(p => p.Name).ToArray();
        }

        public int GetIdAt(int listIndex)
        {
            return _pertCollection[listIndex].Id;
        }
    }
}
