/*
 * Predicate over items of type T. It is contravariant, so a filter for a base type can serve a
 * derived type.
 */
namespace PlateDatabase
{
    internal interface IFilter<in T>
    {
        bool Matches2(T item);
    }
}
