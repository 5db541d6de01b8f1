// The tests reach the model loaders (internal) directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
