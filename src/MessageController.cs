/*
 * Keeps a registry of listener delegates keyed by event name, so callers can broadcast a name with
 * arbitrary arguments. StartListening and StopListening edit the per-name lists, and SendMessage
 * invokes each entry in list order.
 */
using System.Collections.Generic;
using system.extensions;
using UnityEngine;

public class MessageController : Singleton<MessageController> {
    public delegate void MessageDelegate(params object[] args);
    Dictionary<string, List<MessageDelegate>> eventDictonary = new Dictionary<string, List<MessageDelegate>>();

    /// <summary>
    /// Send the specified eventName and args.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="args">Arguments.</param>
    public static void SendMessage(string eventName, params object[] args) {
        // Sending before the singleton exists, or with a name nobody listens to, does nothing.
        if (Instance == null) { return; }
        bool clean = false;
        List<MessageDelegate> eventCollection;
        if (!Instance.eventDictonary.TryGetValue(eventName, out eventCollection)) { return; }

        foreach (MessageDelegate del in eventCollection) {
            // Entries that are null or whose target's string form is "null" are skipped during the
            // loop and removed afterwards, since removing from the list inside the foreach would
            // throw.
            if (del == null || del.Target.ToString() == "null") {
                clean = true;
                continue;
            }
            del(args);
        }

        if (clean) {
            Instance.Cleanup(eventCollection);
        }
    }

    public static void StartListening(string eventName, MessageDelegate listener) {
        // Uses the system.extensions helpers to fetch or create the list for this name and add the
        // listener to it.
        Instance.eventDictonary.SafeGetOrInitialize(eventName).AddIfUnique(listener);
    }

    public static void StopListening(string eventName, MessageDelegate listener) {
        List<MessageDelegate> eventCollection;
        if (!Instance.eventDictonary.TryGetValue(eventName, out eventCollection)) { return; }
        eventCollection.SafeRemove(listener);
    }

    void Cleanup() {
        foreach (var key in eventDictonary.Keys) {
            Cleanup(eventDictonary[key]);
        }
    }

    void Cleanup(List<MessageDelegate> collection) {
        collection.RemoveAll(i => i == null || i.Target.ToString() == "null");
    }
}
