/*
 * Turns stored signature bytes back into an object by choosing the deserializer from the object
 * class. Class value -1 yields a new EmptyIndex and ignores the bytes. Human, Vehicle and Misc go
 * to their own Deserialize methods, which can return null on bad data, and any other class throws.
 */
using System;
using InteractiveSearch.Common.Indexes;

namespace CrossCameraGrouping
{
    internal static class IndexFactory
    {
        public static IMotionObjectSignature CreateIndex(Gardalor.Analysis.PossibleClasses objectClass, byte[] serializedData)
        {

            switch (objectClass)
            {
                case (Gardalor.Analysis.PossibleClasses)(-1):
                    return new EmptyIndex();
                case Gardalor.Analysis.PossibleClasses.Human:
                    return PersonIndex.Deserialize(serializedData);
                case Gardalor.Analysis.PossibleClasses.Vehicle:
                    return VehicleIndex.Deserialize(serializedData);
                case Gardalor.Analysis.PossibleClasses.Misc:
                    return MiscIndex.Deserialize(serializedData);
                default:
                    throw new ArgumentOutOfRangeException("objectClass", (object)objectClass, "Tryin to deserialize unknown index type");
            }
        }
    }
}
