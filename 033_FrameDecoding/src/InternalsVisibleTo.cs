// Lets the test project reach the decoding internals it tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
