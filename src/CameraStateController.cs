using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// <para> This class houses all the logic for managing the camera and its states in game. </para>
/// <para> Its a wrapper class that helps hold as state machine to make sure the camera
/// only does its job while the player is playing the game, similar behaviour could be expected in 
/// the boss battle, but not at the title screen. </para>
/// <para> The state machine also works as a good means of managing in what way the player 
/// view with the game, including manual input controls to look around.
/// </para>
/// </summary>
public class CameraStateController : StateController<CameraStateType, CameraState>
{
    /// <summary>
    /// The staring position of the global Game Camera, this is out of nessecity, 
    /// as there may be times when the camera moves out of view. To avoid the need of 
    /// a complex state setup, it is easier to call <see cref="ResetPosition"/>.
    /// </summary>
    public Vector3 StartingPos;

    /// <summary>
    /// Overriding the nessecity for automatic scaling is needed.
    /// ie. Playing animations.
    /// </summary>
    public bool OverrideZoom;

    /// <summary>
    /// Singleton accessor.
    /// </summary>
    public static CameraStateController Instance;

    //WARNING HACK!
    //States are async! this is a disgrace! but for the sake of not over engineering it
    //needs to be hacked in
    private bool _PlayingAnimationSequence;

    /// <summary>
    /// When <see cref="SetState"/> is called during an animation we need
    /// to listen out for that change and reinstate the state at the finish of it.
    /// </summary>
    private CameraStateType _QueuedState;

    /// <summary>
    /// A global reference to the current control style of 
    /// the camera (Dynamic, Static or Inspect).
    /// </summary>
    public PlayingCameraStyle CurrerntPlayingCameraStyle;

    // Set to true by battle bosses.
    public bool OverrideMaxZoom;

    // Value set by the battle bosses
    public float MaxZoom;

    public override void SetState(CameraStateType nextState)
    {
        if (_PlayingAnimationSequence)
        {
            _QueuedState = nextState;
            return;
        }
        base.SetState(nextState);
    }

    protected override void StateTransition(CameraStateType nextStateType, CameraStateType prevStateType)
    {
        OverrideZoom = false;

        //Exit the previous state if one wasnt set in the Inspector
        if (prevStateType != CameraStateType.Default)
        {
            States[prevStateType].OnStateExit();
        }

        States[nextStateType].OnStateEnter();
    }

    private void Awake()
    {
        StartingPos = transform.position;
        Instance = this;
        AddStateDefintion(CameraStateType.StartScreen, GetComponent<CameraState_StartMenu>());
        AddStateDefintion(CameraStateType.CellblockTranstion, GetComponent<CameraState_CellblockTransition>());
        AddStateDefintion(CameraStateType.Falling, GetComponent<CameraState_Falling>());
        AddStateDefintion(CameraStateType.CharacterSelection, GetComponent<CameraState_CharacterSelection>());
        AddStateDefintion(CameraStateType.FirstPlunge, GetComponent<CameraState_FirstPlunge>());
        AddStateDefintion(CameraStateType.FloorPlunge, GetComponent<CameraState_FloorPlunge>());
        AddStateDefintion(CameraStateType.PlungeLanding, GetComponent<CameraState_PlungeLanding>());
        AddStateDefintion(CameraStateType.Playing, GetComponent<CameraState_Playing>());
        AddStateDefintion(CameraStateType.Playing_Focus, GetComponent<CameraState_Focus>());
        AddStateDefintion(CameraStateType.Animation, GetComponent<CameraState_Animation>());
        AddStateDefintion(CameraStateType.Comic, GetComponent<CameraState_Comic>());
        AddStateDefintion(CameraStateType.FinalPlunge, GetComponent<CameraState_EndGamePlunge>());
    }

    public void StartOverrideMaxZoom(float value)
    {
        OverrideMaxZoom = true;
        MaxZoom = value;
    }

    public void StopOverridingMaxZoom()
    {
        OverrideMaxZoom = false;
    }

    /// <summary>
    /// Warps the camera to it initial starting position.
    /// </summary>
    public void ResetPosition()
    {
        transform.position = StartingPos;
    }

    private void Start()
    {
        SetState(CameraStateType.StartScreen);
    }

    /// <summary>
    /// These animations are short cutscenes that play before a boss battle
    /// or at the end of a boss battle. There position is dynamic based upon 
    /// the last floor on the previous cellblock or the first blocks of the next one.
    /// </summary>
    /// <param name="animationClip"></param>
    /// <param name="focusPosition"></param>
    /// <param name="focusTransform"></param>
    /// <returns></returns>
    public IEnumerator PlayAnimatedCameraSquence(AnimationClip animationClip, Vector3 focusPosition, Transform focusTransform = null)
    {
        _QueuedState = Current;
        SetState(CameraStateType.Animation);
        _PlayingAnimationSequence = true;
        yield return GetComponent<CameraState_Animation>().PlayAnimatedCameraSequence(animationClip, focusPosition, focusTransform);
        _PlayingAnimationSequence = false;
        SetState(_QueuedState);
    }

    /// <summary>
    /// <para>This is the are-we-there-yet-daddy camera feature</para>
    /// <para>In other words its used to track an object in game, it will most likely complete the focus been
    /// to slow for the player.</para>
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offset"></param>
    public void StartFocusing(Transform target, Vector3 offset)
    {
        if (Current != CameraStateType.Playing_Focus)
        {
            _QueuedState = Current;
            SetState(CameraStateType.Playing_Focus);
        }

        GetComponent<CameraState_Focus>().AddFocus(target, offset);
    }

    /// <summary>
    /// Zooms the camera out a little bit, this is useful for where
    /// the color round special checks happen.
    /// </summary>
    /// <param name="zoomOffset"></param>
    public void SetFocusZoomOffset(float zoomOffset)
    {
        GetComponent<CameraState_Focus>().ZoomOffset = zoomOffset;
    }

    public void ResetFocusZoomOffset()
    {
        GetComponent<CameraState_Focus>().ZoomOffset = 0f;
    }



    /// <summary>
    /// Stops the focusing-in-on feature, or at least attempts to, be sure 
    /// to call this for <see cref="StartFocusing(Transform, Vector3)"/> was called.
    /// </summary>
    /// <param name="focus"></param>
    public void StopFocusing(Transform focus)
    {
        var focusState = GetComponent<CameraState_Focus>();
        focusState.RemoveFocus(focus);

        if (!focusState.ShouldStillFocus())
        {
            SetState(_QueuedState);
        }
    }

    /// <summary>
    /// Change the control style of the playing camera, this is a setting tha 
    /// is persistant to the GlobalSettings.
    /// </summary>
    /// <param name="style"></param>
    public void ChangePlayingCameraStyle(PlayingCameraStyle style)
    {
        CurrerntPlayingCameraStyle = style;

        switch (CurrerntPlayingCameraStyle)
        {
            case PlayingCameraStyle.Dynamic:
                States.AddOrUpdate(CameraStateType.Playing, GetComponent<CameraState_DynamicPlaying>());
                break;

            case PlayingCameraStyle.Static:
                States.AddOrUpdate(CameraStateType.Playing, GetComponent<CameraState_Playing>());
                break;

            case PlayingCameraStyle.Inspect:
                States.AddOrUpdate(CameraStateType.Playing, GetComponent<CameraState_Inspect>());
                break;
        }
    }

    private void Update()
    {
        if (Current != CameraStateType.Default)
            States[Current].StateUpdate();
    }
}
