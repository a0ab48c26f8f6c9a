/*
 * CharacterSelectionUIState shows the character selection UI on entering its state and hides it on
 * leaving.
 */
using UnityEngine;

public class CharacterSelectionUIController : UiController<CharacterSelectionUIController>
{

}
public class CharacterSelectionUIState : IUiState
{
    public void OnStateEnter(UiStateType prevState)
    {
        Singleton<CharacterSelectionUIController>.Instance.SetVisable(true);
    }

    public void OnStateExit(UiStateType nextState)
    {
        Singleton<CharacterSelectionUIController>.Instance.SetVisable(false);
    }
}
