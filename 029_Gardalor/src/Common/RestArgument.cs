/*
 * A mutable holder pairing a name with a SelectionSettings value through plain get/set methods;
 * neither setter checks its input, so either may be null.
 */
namespace Gardalor.Common
{
    public class RestArgument
    {
        private string name;
        
        [System.Runtime.CompilerServices.SpecialName]
        public string GetName()
        {
            return this.name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetName(string value)
        {
            this.name = value;
        }
		

        /// <summary>
        /// Returned by reference, so changes made through GetValue are visible to every holder of
        /// this argument.
        /// </summary>
        private SelectionSettings value;

        [System.Runtime.CompilerServices.SpecialName]
        public SelectionSettings GetValue()
        {
            return this.value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetValue(SelectionSettings value)
        {
            this.value = value;
        }
    }
}
