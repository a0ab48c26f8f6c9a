/*
 * Plays the end-of-demo sequence. The player starts a long plunge and hangs for HangDuration, then
 * the screen fades to black while the end text shows. Afterwards the fall streak and effects are
 * reset and the camera returns to the start screen. DemoReset is a separate short fade that the
 * caller can yield on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemoTransition : MonoBehaviour
{
    [HideInInspector]
    private TileBase _PlungingTile;
    [HideInInspector]
    public FloorInfo NextFloor;
    [HideInInspector]
    public CellBlockType NextCellblock;
    
    private float HangDuration = 3;
    private float ShowEndDemoTextDuration = 7;
    private float FadeToBlackDuration = 4;
    
    [Header("Reset")]
    public float ResetFadeToBlackTime = 1;

    private int _SelectedCheckpointIndex;

    public IEnumerator TransitionToCellblock()
    {
        CameraStateController.Instance.SetState(CameraStateType.CellblockTranstion);
        GridPlayerController player = GameInfo.Player;
        player.StartLongPlunge(120, 2);
        yield return new WaitUntil(player.IsInLongPlunge);
        yield return new WaitForSeconds(HangDuration);
        // The 4-second fade runs inside the 7-second text wait, so it ends about 3 seconds before
        // the text is hidden.
        EffectsController.StartFade(Color.black, FadeToBlackDuration);
        Singleton<EndDemoUiController>.Instance.SetVisable(true);
        yield return new WaitForSeconds(ShowEndDemoTextDuration);
        Singleton<EndDemoUiController>.Instance.SetVisable(false);
        Singleton<FallStreakEffect>.Instance.Stop();
        EffectsController.Reset();
        CameraStateController.Instance.SetState(CameraStateType.StartScreen);

    }

    public IEnumerator DemoReset()
    {
        EffectsController.StartFade(Color.black, ResetFadeToBlackTime);
        yield return new WaitForSeconds(ResetFadeToBlackTime);
    }
}
