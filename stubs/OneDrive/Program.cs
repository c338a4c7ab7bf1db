// Stand-in for Microsoft Graph v1.0 / OneDrive (a service that can't be had here): starts the
// loopback server. Usage: dotnet run --project stubs/OneDrive -- [--urls http://127.0.0.1:5080] [--data DIR]
NorraNex.OneDrive.OneDriveServer.Build(args).Run();
