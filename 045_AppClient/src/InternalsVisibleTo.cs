// The server's classes are internal: the tests see them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
