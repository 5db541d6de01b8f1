// The server core's archive manager is the archive engine's (014_ArchiveStorage).
global using ArchiveManager = ArchiveStorage.ArchiveManager;
