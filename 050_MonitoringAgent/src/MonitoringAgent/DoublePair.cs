/*
 * Holds two doubles set once in the constructor. The setters are private, so outside code can only
 * read the values back through GetValueA and GetValueB.
 */
namespace MonitoringAgent
{
    class DoublePair
    {
        private double _valueA;
        private double _valueB;

        #region - constructors -

        public DoublePair(double valueA, double valueB)
        {
            SetValueA(valueA);
            SetValueB(valueB);
        }

        #endregion

        #region - properties -

        public double GetValueA()
        {
            return _valueA;
        }

        private void SetValueA(double value)
        {
            _valueA = value;
        }

        public double GetValueB()
        {
            return _valueB;
        }

        private void SetValueB(double value)
        {
            _valueB = value;
        }

        #endregion
    }
}
