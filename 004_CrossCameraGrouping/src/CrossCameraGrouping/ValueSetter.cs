/*
 * Generic delegate that assigns a TValue to a given object.
 */
namespace CrossCameraGrouping
{
    public delegate void ValueSetter<TObject, TValue>(TObject obj, TValue value);
}
