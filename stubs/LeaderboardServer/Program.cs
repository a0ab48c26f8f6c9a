// Stand-in for the game's online streak-leaderboard server, answering the two requests that
// PlungeStreakServerProvider makes. It keeps entries in memory only:
//   PUT /streakleaderboard   body: one StreakHighScoreEntry as JSON (PlayerTag, StreakId, Streaks,
//                            StreakEndTime); an entry with a StreakId already kept replaces it.
//   GET /streakleaderboard?start=&count=
//                            the kept entries ranked by Streaks (highest first, ties in arrival
//                            order), each with its 1-based Placement, from index start, at most
//                            count of them, as a JSON list with the same keys.
// Start: dotnet run --project stubs/LeaderboardServer -- --urls http://127.0.0.1:5080
// (without --urls it listens on http://127.0.0.1:5080).
using System.Text.Json;

var app = WebApplication.Create(args);

var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };
var entries = new List<StreakEntry>();

app.MapPut("/streakleaderboard", (StreakEntry entry) =>
{
    lock (entries)
    {
        var kept = entries.FindIndex(e => e.StreakId == entry.StreakId);
        if (kept >= 0)
            entries[kept] = entry;
        else
            entries.Add(entry);
    }
    return Results.Ok();
});

app.MapGet("/streakleaderboard", (int? start, int? count) =>
{
    List<StreakEntry> page;
    lock (entries)
    {
        page = entries.OrderByDescending(e => e.Streaks)
            .Select((e, i) => new StreakEntry
            {
                PlayerTag = e.PlayerTag,
                Placement = i + 1,
                StreakId = e.StreakId,
                Streaks = e.Streaks,
                StreakEndTime = e.StreakEndTime
            })
            .Skip(start ?? 0).Take(count ?? entries.Count).ToList();
    }
    return Results.Json(page, json);
});

app.Run(app.Configuration["urls"] ?? "http://127.0.0.1:5080");

class StreakEntry
{
    public string PlayerTag { get; set; }
    public int Placement { get; set; }
    public string StreakId { get; set; }
    public int Streaks { get; set; }
    public DateTime? StreakEndTime { get; set; }
}
