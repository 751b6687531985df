// Stand-in for the ad platform: starts the server (data file and port from the command line,
// default ads.json beside it and a free port), prints its URL and runs until stopped.
await using var server = await AdServer.AdServer.StartAsync(args.Length > 0 ? args[0] : null, args.Length > 1 ? int.Parse(args[1]) : 0);
Console.WriteLine(server.Url);
await server.WaitForShutdownAsync();
