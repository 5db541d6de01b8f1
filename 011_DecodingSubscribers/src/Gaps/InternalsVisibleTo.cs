// Lets the test project reach the module and the subscriber.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
