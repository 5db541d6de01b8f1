// The test project reaches the binders, which are internal to this part.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
