// Lets the test project start the program's module.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
