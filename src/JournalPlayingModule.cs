/*
 * Hooks a journal button that plays an accept sound and opens the menu through the master
 * game-state controller; hovering the pointer plays a click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JournalPlayingModule : Module, IPointerEnterHandler
{
    public Button Button;

    void Start ()
    {
        Button.onClick.AddListener(OnJournalButtonClicked);
    }

    public void OnJournalButtonClicked()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiAccept);
        Singleton<MasterGameStateController>.Instance.OpenMenu();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiClick);
    }
}
