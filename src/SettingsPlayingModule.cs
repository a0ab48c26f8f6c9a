/*
 * Hooks a settings button that plays an accept sound and opens settings through the master
 * game-state controller; hovering the pointer plays a click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsPlayingModule : Module, IPointerEnterHandler
{
    public Button Button;

    void Start ()
    {
        Button.onClick.AddListener(OnSettingslButtonClicked);
    }

    public void OnSettingslButtonClicked()
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiAccept);
        Singleton<MasterGameStateController>.Instance.OpenSettings();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiClick);
    }
}
