// Lets the test project reach the module and the subscriber.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
// The decoding server program (041) registers the module among its sub-modules.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("041_DecodingServerHost")]
