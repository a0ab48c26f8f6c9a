/*
 * Queues the story comic for a cellblock transition or the intro. A queued comic can be skipped if
 * it is marked to play once and has already been seen. When it starts, the view is recorded
 * through ProgressController, and StopComic clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _DataPersistance.Plunge;
using UnityEngine;

public class ComicStore : Singleton<ComicStore>
{
    public bool VeiwComicsOnce = false;

    [Serializable]
    public class ComicInstance
    {
        public CellBlockType TransitionFromCellBlock;
        public ComicSequenceData Asset;
    }

    public ComicInstance this[CellBlockType cellblock] =>
        Comics.FirstOrDefault((c) => c.TransitionFromCellBlock == cellblock);

    public List<ComicInstance> Comics;
    public ComicSequenceData IntroComic;
    public ComicSequenceData QueuedComic { get; private set; }

    /// <summary>
    /// Check saved stats for comic
    /// </summary>
    public bool HasSeenComic(ComicSequenceData comic)
    {
        if (comic == null)
            return false;

        // A comic counts as seen when a saved stat exists whose name equals the asset's name.
        var stat = Singleton<ProgressController>.Instance.GetStat<SeenComicStat>((s) => s.ComicName == comic.name);
        return stat != null;
    }

    public void TryToInitComic(CellBlockType cellblock)
    {
        if (this[cellblock] != null)
        {
            InitComic(this[cellblock].Asset);
        }
    }

    public void InitComic(ComicSequenceData comic)
    {
        // The comic must not be null. It is skipped only when OnlyOnce and VeiwComicsOnce are both
        // set and it has already been seen. Otherwise it replaces any comic already queued.
        if (comic.OnlyOnce && VeiwComicsOnce && HasSeenComic(comic))
        {
            return;
        }

        QueuedComic = comic;
    }

    public void StartComic()
    {
        if (QueuedComic == null)
            return;
        
        // This records the view but keeps QueuedComic. Only StopComic clears it.
        Singleton<ProgressController>.Instance.ViewComic(QueuedComic.name);
    }

    public void StopComic()
    {
        QueuedComic = null;
        UiStateController.Instance.SetState(UiStateType.NONE);
    }
}
