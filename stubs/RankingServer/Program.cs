// Stand-in for the game's ranking server: the command-line start (`dotnet run --project stubs/RankingServer -- --urls URL`).
RankingServer.Server.Create(args).Run();
