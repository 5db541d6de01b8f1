/*
 * Holds one decoded coding tree: a root unit plus three parallel arrays of length entries - 1.
 * Index i of the presence flags, skip flags and children all describe the same child. The
 * constructor pre-creates every child so the reader can fill them in place.
 */
namespace Mp4Boxes
{
    internal class CodingTreeState
    {
        private CodingUnitInfo _rootUnit;
        private bool[] _childPresentFlags;
        private bool[] _skipFlags;
        private CodingUnitInfo[] _children;

        public CodingUnitInfo GetRootUnit()
        {
            return _rootUnit;
        }

        public void SetRootUnit(CodingUnitInfo value)
        {
            _rootUnit = value;
        }

        public bool[] GetChildPresentFlags()
        {
            return _childPresentFlags;
        }

        public void SetChildPresentFlags(bool[] value)
        {
            _childPresentFlags = value;
        }

        public bool[] GetSkipFlags()
        {
            return _skipFlags;
        }

        public void SetSkipFlags(bool[] value)
        {
            _skipFlags = value;
        }

        public CodingUnitInfo[] GetChildren()
        {
            return _children;
        }

        /// <summary>
        /// The setters replace arrays wholesale, but the reader indexes all three with the same i
        /// up to entries - 2, so a shorter replacement makes reading throw.
        /// </summary>
        public void SetChildren(CodingUnitInfo[] value)
        {
            _children = value;
        }

        public CodingTreeState(int entries)
        {
            SetRootUnit(new CodingUnitInfo());
            SetChildPresentFlags(new bool[entries - 1]);
            SetSkipFlags(new bool[entries - 1]);
            SetChildren(new CodingUnitInfo[entries - 1]);
            for (int i = 0; i < GetChildren().Length; i++)
            {
                GetChildren()[i] = new CodingUnitInfo();
            }
        }
    }
}
