/*
 * Plays the comic queued in ComicStore, one page at a time. Each spawned page carries its own
 * next/exit and previous arrow buttons. Keyboard input and Update press those buttons, which call
 * NextPage, PrevPage or EndComic. A page change spawns the new page at a side anchor and plays a
 * DOTween sequence: the old page fades and slides to the opposite anchor and is destroyed, while
 * the new one slides to the centre. An input cooldown drops presses during the slide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComicPage : Module
{
    public CanvasGroup CanvasGroup;
    void Awake()
    {
        // Page fades run on this CanvasGroup.
        CanvasGroup = GetComponent<CanvasGroup>();
    }
}

public class ComicUiController : UiController<ComicUiController>
{

}

public class ComicUiModule : Module
{

    ComicSequenceData           _ComicData;
    ComicPage                   _ActivePage;
    /// <summary>
    /// Index in _ComicData.Pages of the page currently at the centre.
    /// </summary>
    int                         _index;


    public Transform            ContentArea;
    [Header("Center Page")]
    public RectTransform        CenterPageAnchor;
    [Header("Prev Page")]
    public RectTransform        PrevPageAnchor;
    [Header("Next Page")]
    public RectTransform        NextPageAnchor;

    [Header("Transitions")]
    public Ease                 TransitionEase;
    Sequence                    _PageSequence;
    public float                TransitionTime  = 0.3f;
    public float                InputCooldown   = 0.1f;
    public InputKeyModule       InputPrompts;
    /// <summary>
    /// Seconds left before page input is accepted again; NextPage and PrevPage set it, and Update
    /// counts it down.
    /// </summary>
    float                       _InputCooldownTime;

    /// <summary>
    /// Buttons on the most recently spawned page; on the last page, the next button is the exit
    /// button.
    /// </summary>
    NavigationArrowButton       _NextArrowButton;
    NavigationArrowButton       _PrevArrowButton;

    protected override void OnActivated()
    {
        base.OnActivated();
        StartCoroutine(DelayedStartComic());
    }

    IEnumerator DelayedStartComic()
    {
        // Starting at end of frame lets activation and layout finish before pages are spawned
        // under ContentArea.
        yield return new WaitForEndOfFrame();
        StartComic(Singleton<ComicStore>.Instance.QueuedComic);
    }

    public void ClearPages()
    {
        foreach (var child in ContentArea.GetComponentsInChildren<ComicPage>())
        {
            // Pages are removed immediately, so none remains when the first page of the new comic
            // spawns.
            DestroyImmediate(child.gameObject);
        }
    }

    void Update()
    {
        // Counts down even while inactive, so a cooldown never carries over into a later showing.
        if (_InputCooldownTime > 0)
            _InputCooldownTime -= Time.deltaTime;

        if (!Active)
            return;

        // Right input does nothing on the last page, so leaving takes the Confirm key or the exit
        // button.
        if(IsThereAnyMorePages() && InputController.GetRightInput())
        {
            TryToGoToNextPage();
        }
        else if (InputController.GetLeftInput())
        {
            TryToGoToPrevPage();
        }
    }

    public void OnInputKeyInvoked(InputKeyEntryData inputKey)
    {
        var key = inputKey.InputKey;
        switch (key)
        {
            case InputController.InputKeyType.Confirm:
                // On the last page, the next button is the exit button, so Confirm ends the comic.
                TryToGoToNextPage();
                break;
            case InputController.InputKeyType.Cancel:
                TryToGoToPrevPage();
                break;
            case InputController.InputKeyType.Start:
                EndComic();
                break;

        }
    }

    void TryToGoToNextPage()
    {
        if (_InputCooldownTime > 0)
        {
            return;
        }
        if(_NextArrowButton != null)
        {
            // Input goes through the button so keys and clicks share one path.
            _NextArrowButton.Press();
        }
    }
    void TryToGoToPrevPage()
    {
        if (_InputCooldownTime > 0)
        {
            return;
        }
        if (_PrevArrowButton != null)
        {
            _PrevArrowButton.Press();
        }
    }

    public void StartComic(ComicSequenceData comicData)
    {
        ClearPages();
        _ComicData     = comicData;
        _index         = 0;

        // The first page spawns at the centre and only fades in.
        _ActivePage    = SpawnPage(_ComicData.Pages[_index], CenterPageAnchor.position);

        _PageSequence  = DOTween.Sequence();
        _PageSequence.Append(_ActivePage.CanvasGroup.DOFade(1f, TransitionTime));
        _PageSequence.Play();
        // Clears any cooldown left from a previous comic so the first page accepts input at once.
        _InputCooldownTime = 0;
    }
    public void NextPage()
    {
        _InputCooldownTime = InputCooldown;
        // The index rises before SpawnPage, so its buttons see the new page: with 3 pages, moving
        // to index 2 finds no more pages and spawns the exit button.
        _index++;
        _PageSequence = DOTween.Sequence();
        // Kept in a local because _ActivePage is replaced before the sequence callback runs.
        ComicPage oldPage = _ActivePage;
        // Callers reach this only through a next button, which exists only while another page
        // remains, so the index stays in range.
        _ActivePage    = SpawnPage(_ComicData.Pages[_index], NextPageAnchor.position);
        _PageSequence.AppendCallback(() =>
        {
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiClick);
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiPerkScroll);

            oldPage.CanvasGroup.DOFade(0, TransitionTime).SetEase(TransitionEase);
            oldPage.transform.DOMove(PrevPageAnchor.position, TransitionTime).SetEase(TransitionEase).OnComplete(()=>
            {
                Destroy(oldPage.gameObject);
            });

            _ActivePage.CanvasGroup.DOFade(1, TransitionTime).SetEase(TransitionEase);
            _ActivePage.transform.DOMove(CenterPageAnchor.position, TransitionTime).SetEase(TransitionEase);

        });
        // The interval keeps the sequence running for the length of the slide, although the tweens
        // themselves start separately inside the callback.
        _PageSequence.AppendInterval(TransitionTime);
        _PageSequence.Play();
    }
    bool IsThereAnyMorePages()
    {
        return (_index + 1 < _ComicData.Pages.Count);
    }
    public void PrevPage()
    {

        // On the first page there is nothing to go back to, and the cooldown is not started.
        if(_index == 0)
        {
            return;
        }
        _index--;
        _InputCooldownTime = InputCooldown;
        _PageSequence = DOTween.Sequence();
        ComicPage oldPage = _ActivePage;
        // Mirrors NextPage: the new page comes in from the previous side, and the old one leaves
        // towards the next anchor.
        _ActivePage    = SpawnPage(_ComicData.Pages[_index], PrevPageAnchor.position);
        _PageSequence.AppendCallback(() =>
        {
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiClick);
            AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiPerkScroll);
            oldPage.CanvasGroup.DOFade(0, TransitionTime).SetEase(TransitionEase);
            oldPage.transform.DOMove(NextPageAnchor.position, TransitionTime).SetEase(TransitionEase).OnComplete(()=>
            {
                Destroy(oldPage.gameObject);
            });

            _ActivePage.CanvasGroup.DOFade(1, TransitionTime).SetEase(TransitionEase);
            _ActivePage.transform.DOMove(CenterPageAnchor.position, TransitionTime).SetEase(TransitionEase);

        });
        _PageSequence.AppendInterval(TransitionTime);
        _PageSequence.Play();
    }

    ComicPage SpawnPage(ComicPage prefab, Vector3 pos)
    {
        var pageInstance = Instantiate(prefab, pos, Quaternion.identity, ContentArea) as ComicPage;
        // Buttons are children of the page, so they are destroyed along with it.
        SpawnNavigationButtons(pageInstance);
        return pageInstance;
    }

    void SpawnNavigationButtons(ComicPage page)
    {
        // Called after _index has changed, so the check refers to the page being spawned.
        if(IsThereAnyMorePages())
        {
            _NextArrowButton = Instantiate(_ComicData.NextButtonPrefab, page.transform);
            _NextArrowButton.SetPosition(Vector2.zero);
            _NextArrowButton.Init(() =>
            {
                NextPage();
            });

            // The Next prompt shows while more pages remain; on the last page the Select prompt
            // replaces it.
            InputPrompts[InputKeyEntryData.InputType.Next].gameObject.SetActive(true);
            InputPrompts[InputKeyEntryData.InputType.Select].gameObject.SetActive(false);
        }
        else
        {
            InputPrompts[InputKeyEntryData.InputType.Next].gameObject.SetActive(false);
            InputPrompts[InputKeyEntryData.InputType.Select].gameObject.SetActive(true);

            _NextArrowButton = Instantiate(_ComicData.ExitButtonPrefab, page.transform);
            _NextArrowButton.SetPosition(Vector2.zero);
            _NextArrowButton.Init(() =>
            {
                EndComic();
            });
        }

        // No back button or Prev prompt on the first page.
        if(_index != 0)
        {
            InputPrompts[InputKeyEntryData.InputType.Prev].gameObject.SetActive(true);
            _PrevArrowButton = Instantiate(_ComicData.PrevButtonPrefab, page.transform);
            _PrevArrowButton.SetPosition(Vector2.zero);
            _PrevArrowButton.Init(() =>
            {
                PrevPage();
            });
        }
        else
        {
            InputPrompts[InputKeyEntryData.InputType.Prev].gameObject.SetActive(false);
        }


    }
    public void EndComic()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiAccept);
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiPerkScroll);
        // ComicStore ends the comic; the pages stay until the next StartComic clears them.
        Singleton<ComicStore>.Instance.StopComic();
    }
}

/// <summary>
/// Shows the comic UI on entering its state and hides it on leaving.
/// </summary>
public class ComicUiState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<ComicUiController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<ComicUiController>.Instance.SetVisable(false);
    }
}
