// Stand-in for the MiraDor app's sync web API (the real server can't be had).
// Entry point of `dotnet run --project stubs/SyncServer`: builds the server with
// SyncServerHost.Create (options: --urls, --data; see SyncServerHost.cs) and runs it until Ctrl+C.
SyncServer.SyncServerHost.Create(args).Run();
