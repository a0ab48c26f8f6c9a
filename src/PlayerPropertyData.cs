/*
 * Player feel tuning: camera offset, slide curves and tile time scales, tile, camera and actor
 * punch settings, attack and hit timings, plunge, long plunge, fall-off-world, death and revive
 * sequencing, and prefabs for visual effect controllers. Feedback for hits and plunges is
 * delegated to ScreenEffectData, ShockwaveData, SlowDownEffectData and ZoomEffectData assets, each
 * of which carries its own settings.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerProperties", menuName = "Data/Actor/PlayerProperties")]
public class PlayerPropertyData : ScriptableObject
{
    [Header("Camera")] public Vector3 CameraFocusPositionOffset;

    public AnimationCurve SlideSpeedCurve;
    /// <summary>
    /// A second slide curve for the feared state, kept alongside FearTileTimeScale.
    /// </summary>
    public AnimationCurve SlideSpeedCurve_Feared;

    /// <summary>
    /// Defaults to -0.7 on z; compare PlungeGraphicPositionOffset, which defaults to +1.1.
    /// </summary>
    [Header("Idle")] public Vector3 NormalGraphicPositionOffset = new Vector3(0, 0, -0.7f);

    [Header("Cooldowns")] public float MoveCooldownDuration = 0.005f;
    public float SequentialMoveColldownDuration = 0.1f;
    public float EndTurnPauseDuration = 0.05f;

    [Header("Slide")]
    public float TileTimeScale = 10;
    public float FearTileTimeScale = 1;
    public float SpeedPotionTileTimeScale = 2;

    [Header("Slide Tile Punch")]
    public AnimationCurve TilePunchScaleWithSlideDistance;
    public float TilePunchStrength = 1;
    public float TilePunchDuration = 0.3f;
    public int TilePunchVibro = 10;
    public Ease TilePunchEase;
    public float TilePunchElasticty = 1;
    public Vector3 TilePunchOffet;
    [Header("Stopping Slide Camera Punch")]
    public AnimationCurve SlideCameraPunchScaleWithSlideDistance;
    public float SlideCameraPunchStrength = 1;
    public float SlideCameraPunchDuration = 0.3f;
    public int SlideCameraPunchVibro = 10;
    public Ease SlideCameraPunchEase;
    public float SlideCameraPunchElasticty = 1;
    [Header("Stopping Slide Actor Punch")]
    public AnimationCurve StoppingSlideActorPunchScaleWithSlideDistance;
    public float StoppingSlideActorPunchStrength = 1;
    public float StoppingSlideActorPunchDuration = 0.3f;
    public int StoppingSlideActorPunchVibro = 10;
    public Ease StoppingSlideActorPunchEase;
    public float StoppingSlideActorPunchElasticty = 1;
    public Vector3 StoppingSlideActorPunchOffet;

    [Header("Effects")]
    public float SlideAttackHitScreenShakeStrength = 1;
    public float SlideAttackHitScreenShakeDuration = 0.2f;
    public Color SlideAttackHitScreenFlashColor = Color.white;
    public float SlideAttackHitScreenFlashDuration = 0.1f;

    [Header("Statuses")] public float StoneSkin_MoveDuration = 0.5f;
    public float StoneSkin_MoveJumpPower = 3;

    [Header("Attacking")]
    public float ApplyDamageDelayTime = 0.15f;
    public float EndAttackDangerTime = 0.5f;
    public float EndAttackWaitTime = 0.1f;

    public float OnTakeHitDelay = 0.2f;
    public float OnTakenDamageInputCooldown = 0.5f;


    [Header("Taking damage")]
    public ScreenEffectData OnTakingDamageScreenEffectData;
    public ShockwaveData OnTakingDamageShockWaveData;
    public SlowDownEffectData PlayerHitSlowdown;
    public ZoomEffectData PlayerHitZoom;

    [Header("Plunge")]
    public float Plunge_PreJumpStrength = 1;
    public float Plunge_PreJumpDuration = 1f;
    /// <summary>
    /// The target offset defaults to a drop of 5 on y, and PreJumpEase defaults to DOTween InExpo,
    /// with a custom curve stored beside it.
    /// </summary>
    public Vector3 Plunge_PreJumpTargetOffset = new Vector3(0, -5, 0);
    public Ease Plunge_PreJumpEase = Ease.InExpo;
    public AnimationCurve Plunge_PreJumpEaseCurve;

    public float Plunge_ExitFloorInitialWaitTime = 1;
    /// <summary>
    /// The exit fade uses an integer step count, default 3, next to fade-out, hold and fade-in
    /// durations that each default to 1.
    /// </summary>
    public int Plunge_ExitFloorFadeSteps = 3;
    public float Plunge_ExitFloorFadeOutTime = 1f;
    public float Plunge_ExitFloorHoldTime = 1f;
    public float Plunge_ExitFloorFadeInTime = 1f;
    public float Plunge_FirstPlungeFadeInTime = 2;

    public Ease PlungeEaseType = Ease.InQuad;
    public AnimationCurve Plunge_PlungeEaseCurve;
    public Vector3 PlungeGraphicPositionOffset = new Vector3(0, 0, 1.1f);
    public ScreenEffectData OnPlungeScreenEffectData;
    public ShockwaveData OnPlungeShockWaveData;
    public float Plunge_DropHeightBeforeFade = 1;

    [Header("Reverse Plunge")]
    public Ease ReversePlunge_Ease;



    [Header("Long Plunge")]
    public float LongPlungeSwayAmount_X  = 0.75f;
    public float LongPlungeSwayAmount_Y  = 1.5f;
    public float LongPlungeSwaySpeed_X = 3f;
    public float LongPlungeSwaySpeed_Y = 2f;
    public Ease LongPlungeEaseType= Ease.InQuad;
    public AnimationCurve LongPlungeEaseCurve;

    [Header("Falling off world")]
    public int FallOffWorld_DamageTaken = 1;
    public float FallOffWorld_Fall_Distance = 7;
    public float FallOffWorld_Fall_Duration = 0.2f;
    public Ease FallOffWorld_Fall_Ease = Ease.InQuad;
    public float FallOffWorld_Transition_Duration = 1;
    public float FallOffWorld_Respawn_Height = 7f;
    public float FallOffWorld_Respawn_Duration = 0.2f;
    public Ease FallOffWorld_Respawn_Ease = Ease.InQuad;

    [Header("Death")]
    public float Death_AnimationToEffectStartTime = 1;
    public float Death_EffectToHidePlayerTime = 1;
    public float Death_DarkenTime = 2;
    public float Death_EffectDelayTime = 1;
    public float Death_PostWaitTime = 2;
    public float Death_ShrivalTime = 0.2f;
    public float Death_MusicFadeAwayTime = 1f;
	    public EffectFactory.Effect Death_Effect;

    [Header("Revive")]
    public float Revive_LightenTime = 1;
    public EffectFactory.Effect Revive_Effect;


    [Header("Components")]
    public ActorEmpoweredSlideVisualController EmpoweredSlideCtrlPrefab;

    public ActorEmpoweredAttackEffectController EmpowerAttackCtrlPrefab;

    public ActorLightninghEffectController LightningEffectCtrlPrefab;
    public ActorEnrageVisualController EnrageVisualEffectCtrlPrefab;
    public VulnerabilityVisualEffectController VulnerabilityVisualEffectCtrlPrefab;
}
