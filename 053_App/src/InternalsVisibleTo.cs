using System.Runtime.CompilerServices;

// The tests reach the client services the module keeps internal (ServerUrlSet, SystemEventSender).
[assembly: InternalsVisibleTo("Tests")]
