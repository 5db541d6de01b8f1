/*
 * Generic delegate mapping one input object to an output value.
 */
namespace CrossCameraGrouping
{
    public delegate TOutput ObjectConverter<TInput, TOutput>(TInput obj);
}
