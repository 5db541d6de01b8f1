/*
 * Parser label that also carries an on/off flag, off after construction; CustomStreamParser reads
 * it to choose between logging and throwing errors.
 */
using Mp4Boxes;

namespace Mp4Boxes
{
    public class ParserState : ParserLabel
    {
        private bool _enabled;

        public bool IsEnabled()
        {
            return _enabled;
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        public ParserState()
        {
            SetEnabled(false);
        }
    }
}
