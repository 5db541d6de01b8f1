/*
 * Returns the element just after the first one the predicate accepts. It returns default(T) when
 * nothing matches or the match is the last element.
 */
namespace Mp4Boxes
{
public static class EnumerableExtensions
{
public static T ElementAfterMatch<T>(this System.Collections.Generic.IEnumerable<T> source, System.Func<T, bool> predicate)
{
bool matched = false;
using (var enumerator = source.GetEnumerator())
{
while (enumerator.MoveNext())
{
if (matched)
return enumerator.Current;
if (predicate(enumerator.Current))
{
matched = true;
}
}
}
return default(T);
}
}
}
