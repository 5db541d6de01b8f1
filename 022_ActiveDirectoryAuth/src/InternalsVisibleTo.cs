// The classes of this part are internal: the server that registers them and the tests see them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("045_AppClient")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("055_RequestProcessors")]
