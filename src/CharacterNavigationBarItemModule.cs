/*
 * One thumbnail in the character bar. Locked avatars show MissingImage and get a disabled button.
 * For unlocked avatars, a click or a navigation selection plays a click sound and sends
 * OnPlayerAvatarSelected with the avatar data. Any ancestor component with a method of that name
 * receives it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterNavigationBarItemModule : NavigationBarItem<PlayerAvatarData>
{
    public Sprite       MissingImage;
    public Image        Thumbnail;
    public Button       Button;
    bool                _Unlocked;
    void Awake()
    {
        Button = GetComponent<Button>();
    }
    public override void Initialize(PlayerAvatarData data, bool selectable)
    {
        base.Initialize(data, selectable);
        // Unlocked is read once at setup, so a later unlock shows only after Initialize is called
        // again.
        _Unlocked = Data.Unlocked();
        if(_Unlocked)
        {
            Thumbnail.sprite = data.JournalPortrait;
        }
        else
        {
            Button.enabled = false;
            Thumbnail.sprite = MissingImage;

        }

    }
    public void OnPointerClickInput(SelectableElement selectable)
    {
        if(_Unlocked)
        {
            AudioHelper.PlaySfx(Sfx.UiClick);
            SendMessageUpwards("OnPlayerAvatarSelected", Data);
        }
    }
    protected override void ElementSelected()
    {
        base.ElementSelected();
        if(_Unlocked)
        {
            AudioHelper.PlaySfx(Sfx.UiClick);
            SendMessageUpwards("OnPlayerAvatarSelected", Data);
        }

    }
}
