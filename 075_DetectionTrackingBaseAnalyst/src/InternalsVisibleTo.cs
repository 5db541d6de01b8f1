// The tests drive the analyst (internal) directly, as the server would.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
