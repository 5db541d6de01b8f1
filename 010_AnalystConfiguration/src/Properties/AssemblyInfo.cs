// The tests reach the storage, REST and command classes, which are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
