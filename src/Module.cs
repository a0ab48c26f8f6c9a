/*
 * Base of every UI module. Setting Active to a new value runs OnActivated and AnimateIn, or
 * OnDeactivated and AnimateOut; setting the value it already has does nothing, so a module never
 * subscribes twice. Sfx is the main sound library, as on actors and tiles.
 */
using DG.Tweening;
using UnityEngine;

public class Module : MonoBehaviour
{
    private bool _Active;

    public SoundEffectsLibraryData Sfx => Singleton<GameInfo>.Instance.MainSfxLib;

    public RectTransform rectTransform => GetComponent<RectTransform>();

    public bool Active
    {
        get { return _Active; }
        set
        {
            if (_Active == value)
                return;

            _Active = value;
            if (_Active)
            {
                OnActivated();
                AnimateIn();
            }
            else
            {
                OnDeactivated();
                AnimateOut();
            }
        }
    }

    protected virtual void OnActivated()
    {
    }

    protected virtual void OnDeactivated()
    {
    }

    public virtual Sequence AnimateIn()
    {
        return DOTween.Sequence();
    }

    public virtual Sequence AnimateOut()
    {
        return DOTween.Sequence();
    }
}
