namespace RequestProcessors
{
    /// <summary>
    /// Three-argument callback whose fourth value is passed by ref, so the callback can replace it.
    /// </summary>
    internal delegate void ReferenceCallback<T1, T2, T3, TValue>(T1 first, T2 second, T3 third, ref TValue value);
}
