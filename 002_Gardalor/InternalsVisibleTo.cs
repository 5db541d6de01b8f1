using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ArchiveEpisodesAgent.Tests")]
