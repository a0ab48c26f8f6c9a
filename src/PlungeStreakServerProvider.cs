/*
 * Sends and fetches streak leaderboard entries through the inherited ServerProvider Put and Get
 * helpers, both aimed at the same controller address. Each method is a coroutine meant to be
 * yielded or started by a caller, and each hands its result to onCompleted from the success
 * handler it passes down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _DataPersistance.Plunge.Online;
using UnityEngine.Networking;
using _ServerCom;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PlungeStreakServerProvider : ServerProvider<PlungeStreakServerProvider>
{
    const string ApiControllerName = "streakleaderboard";
    public IEnumerator PutStreakEntry(StreakHighScoreEntry streakEntry, Action<ServerProviderResult<JObject>> onCompleted)
    {
        string json = streakEntry.ToJObject().ToString(Formatting.None);
        string address = BuildAddress(ApiControllerName);

        Action<UnityWebRequest> onSuccess = (request) =>
        {
            // Reports the entry that was sent, converted to JSON again, not the body the server
            // returned.
            onCompleted(ServerProviderResult<JObject>.Success(streakEntry.ToJObject()));
        };

        yield return Put(address, "", json, "Failed to PUT player streak high score entry", onSuccess);
    }

    public IEnumerator GetStreakEntries(int start, int count, Action<ServerProviderResult<List<StreakHighScoreEntry>>> onCompleted)
    {
        string address = BuildAddress(ApiControllerName);
        // Paging goes in the query string; start 20 and count 10 give "...?start=20&count=10".
        address = $"{address}?start={start}&count={count}";

        Action<UnityWebRequest> onSuccess = (request) =>
        {
            // The response body is read as a JSON array of entries.
            var results = JsonConvert.DeserializeObject<List<StreakHighScoreEntry>>(request.downloadHandler.text);
            onCompleted(ServerProviderResult<List<StreakHighScoreEntry>>.Success(results));
        };

        yield return Get(address, "Failed to retrieve streak high scores", onSuccess);
    }
}
