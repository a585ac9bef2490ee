// Stand-in for the game's ranking server: an in-memory store of escape-game entries behind /escape_games.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RankingServer
{
    /// <summary>One posted game, with the JSON field names the game sends and reads.</summary>
    public class EscapeGame
    {
        public int id;
        public string name;
        public int score;
        public int cognomen_no;
        public int player_no;
        public int difficulty_no;
        public string created_at;
    }

    public static class Server
    {
        /// <summary>Builds the server; args as on the command line (e.g. "--urls", "http://127.0.0.1:5080").</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.IncludeFields = true;
                o.SerializerOptions.PropertyNamingPolicy = null;
            });
            var app = builder.Build();
            var games = new List<EscapeGame>();

            app.MapPost("/escape_games", (EscapeGame game) =>
            {
                if (game == null) return Results.BadRequest();
                lock (games)
                {
                    game.id = games.Count + 1;
                    game.created_at = DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
                    games.Add(game);
                }
                return Results.Created($"/escape_games/{game.id}", game);
            });
            app.MapGet("/escape_games", () =>
            {
                lock (games) return games.OrderByDescending(g => g.score).ThenBy(g => g.id).Take(100).ToList();
            });
            return app;
        }

        /// <summary>Starts the server on url (port 0 picks a free one); app.Urls then holds the bound address.</summary>
        public static WebApplication Start(string url)
        {
            var app = Create(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }
}
