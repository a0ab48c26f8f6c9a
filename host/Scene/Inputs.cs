/*
 * Input: the input controller (with the InControl manager it requires), swipes, the event system
 * with its d-pad navigation, the cursor hider and the selection keeper.
 */
using UnityEngine.EventSystems;

public static class Inputs
{
    public static void Build(BootScene scene)
    {
        BootScene.Add<InputController>(scene.Object("InputController"));
        BootScene.Add<SwipeInput>(scene.Object("SwipeInput"));

        var eventSystem = scene.Object("EventSystem");
        BootScene.Add<EventSystem>(eventSystem);
        BootScene.Add<EventSystemDPadInputs>(eventSystem);
        BootScene.Add<MouseCursorAutoHider>(eventSystem);
        BootScene.Add<SelectableElementReselector>(eventSystem);
    }
}
