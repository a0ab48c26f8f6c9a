/*
 * Random picks from a fixed collection that avoid repeating recent picks. The last picks are kept
 * in a history, and a pick found in the history is invalid. Derived pickers add their own rules by
 * overriding InvalidPick. Each draw tries the items in a fresh random order and takes the first
 * valid one. When every item is invalid the attempts are exhausted: the picker then returns a plain
 * random item, or default when AllowInvalidAfterExaustedAttempts is off.
 */
using System.Collections.Generic;
using System.Linq;

public class FilteredRandom<T>
{
    public List<T> _Collection;

    /// <summary>
    /// Keeps at least two valid choices after the history, so the picks cannot settle into a
    /// fixed cycle: with 3 items and a history of 3, only the last pick is remembered. When off,
    /// the history may cover all items but one, so 3 items repeat in the same order after the
    /// first round.
    /// </summary>
    public bool PreventPattern = true;

    public bool AllowInvalidAfterExaustedAttempts = true;

    protected List<T> _History = new List<T>();

    private int _HistoryLength;

    public FilteredRandom(IEnumerable<T> collection, int historyLength)
    {
        _Collection = collection.ToList();
        _HistoryLength = historyLength;
    }

    private int RememberedPicks
    {
        get
        {
            var limit = PreventPattern ? _Collection.Count - 2 : _Collection.Count - 1;
            return UnityEngine.Mathf.Max(0, UnityEngine.Mathf.Min(_HistoryLength, limit));
        }
    }

    /// <summary>
    /// An empty collection returns default.
    /// </summary>
    public T GetNextRandom()
    {
        if (_Collection.Count == 0)
        {
            return default(T);
        }

        var attempts = new List<T>(_Collection);
        attempts.Shuffle();

        foreach (var attempt in attempts)
        {
            if (!InvalidPick(attempt))
            {
                return Picked(attempt);
            }
        }

        if (AllowInvalidAfterExaustedAttempts)
        {
            return Picked(_Collection.PickRandom());
        }

        return default(T);
    }

    protected virtual bool InvalidPick(T pick)
    {
        return _History.Skip(_History.Count - RememberedPicks).Contains(pick);
    }

    private T Picked(T pick)
    {
        _History.Add(pick);

        while (_History.Count > _HistoryLength)
        {
            _History.RemoveAt(0);
        }

        return pick;
    }
}
