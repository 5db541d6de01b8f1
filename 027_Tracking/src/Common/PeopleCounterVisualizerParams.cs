/*
 * Serializable pair of drawing switches for the people counter, one for the counter itself and one
 * for its tracks. Outside code gets instances only from Create, and both switches start false.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Tracking.Common
{
    [Serializable]
    [IsZkAttribute]
    public class PeopleCounterVisualizerParams
    {
        /// <summary>
        /// OptionalField lets data serialized without this field still load; the field then keeps
        /// its default of false.
        /// </summary>
        [OptionalField]
        private bool _isDrawPc;

        [OptionalField]
        private bool _isDrawPcTracks;

        public bool IsDrawPc
        {
            get => _isDrawPc;
            set => _isDrawPc = value;
        }

        public bool IsDrawPcTracks
        {
            get => _isDrawPcTracks;
            set => _isDrawPcTracks = value;
        }

        public static PeopleCounterVisualizerParams Create()
        {
            PeopleCounterVisualizerParams params1 = new PeopleCounterVisualizerParams();
            return params1;
        }

        private PeopleCounterVisualizerParams()
        {

        }



        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {

        }
    }
}
