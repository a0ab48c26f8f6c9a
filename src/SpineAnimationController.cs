/*
 * Drives an actor built from four direction-specific animation instances, or one shared instance.
 * SetDirection stores the direction, sets the Vertical and Horizontal float parameters, then shows
 * the matching instance. With ShouldFlip, right-facing instances are mirrored for west. Bool,
 * float and trigger calls go to Single, to all four instances, or only to the instance GetInstance
 * picks. Scale is the global actor scale times a local factor, re-applied in any frame where that
 * product changes. Hiding blocks direction changes until the actor is shown again.
 */
using UnityEngine;

public class SpineAnimationController : ActorAnimationController {
  /// <summary>
  /// When true, west-facing diagonals reuse the right-facing instances rotated 180 degrees about Y
  /// instead of showing their own left-facing instances.
  /// </summary>
  public bool ShouldFlip = true;
  public delegate void AnimationEventTriggeredEventHandler(string name);
  public event AnimationEventTriggeredEventHandler OnAnimationEventTriggered;

  public Color BaseColor = Color.white;

  /// <summary>
  /// When true, most calls go only to Single and SetDirection skips ShowInstance.
  /// </summary>
  public bool SingleInstance;

  /// <summary>
  /// Used with ShouldFlip: only DownLeft and DownRight are used, one per horizontal side.
  /// </summary>
  public bool HorizontalOnly;

  public bool SetAllDirectionalAnimations;

  /// <summary>
  /// Per-actor factor multiplied with the global ActorScale; Update applies changes on the next
  /// frame.
  /// </summary>
  public float LocalActorScale { get; set; }

  /// <summary>
  /// Transform scale captured in Awake before any scaling, so each rescale multiplies from the
  /// original size instead of compounding.
  /// </summary>
  protected Vector3 BaseScale;
  private float _ModifiedActorScale;

  public DirectionalAnimationInstance Single;

  public DirectionalAnimationInstance UpLeft;
  public DirectionalAnimationInstance UpRight;
  public DirectionalAnimationInstance DownLeft;
  public DirectionalAnimationInstance DownRight;

  /// <summary>
  /// Local positions given to the shown instance in ShowInstance, so a mirrored instance can sit
  /// where the left-facing art would.
  /// </summary>
  [Header("Offsets")]
  public Vector3 UpLeftOffset;
  public Vector3 UpRightOffset;
  public Vector3 DownLeftOffset;
  public Vector3 DownRightOffset;

  /// <summary>
  /// Example: base scale (1,1,1) with ActorScale 1.5 and the local factor reset to 1 gives
  /// (1.5,1.5,1.5).
  /// </summary>
  private void Awake() {
    LocalActorScale = 1f;
    BaseScale = transform.localScale;
    UpdateScale();
    RegisterListener(Single);
    RegisterListener(UpLeft);
    RegisterListener(UpRight);
    RegisterListener(DownLeft);
    RegisterListener(DownRight);
  }

  void Update() {
    // Compares against the cached product so the transform is written only when the global or
    // local scale changed; ActorScale 1.2 with LocalActorScale 0.5 gives 0.6 times BaseScale.
    if (_ModifiedActorScale != Singleton<GameInfo>.Instance.GameStatsData.ActorScale * LocalActorScale) {
      UpdateScale();
    }
  }

  /// <summary>
  /// Last requested direction, kept while hidden so that showing again restores the facing.
  /// </summary>
  Direction _Direction;
  bool _Hidden;

  /// <summary>
  /// Hiding turns every instance off and blocks SetDirection; showing clears the flag and replays
  /// the stored direction.
  /// </summary>
  public override void SetVisible(bool visible) {
    _Hidden = !visible;

    if (_Hidden) {
      if (SingleInstance) {
        SetVisible(Single, visible);
        return;
      }

      SetVisible(UpLeft, visible);
      SetVisible(UpRight, visible);
      SetVisible(DownLeft, visible);
      SetVisible(DownRight, visible);
    } else {
      if (SingleInstance) {
        SetVisible(Single, visible);
      }
      SetDirection(_Direction);
    }
  }

  void SetVisible(DirectionalAnimationInstance instance, bool visible) {
    if (instance != null) {
      instance.SetVisible(visible);
    }
  }

  /// <summary>
  /// Only records the factor; Update notices the changed product and rescales.
  /// </summary>
  public override void SetScale(float amount) {
    LocalActorScale = amount;
  }

  public override float GetScale() {
    return LocalActorScale;
  }

  /// <summary>
  /// Calling this directly applies a new scale without waiting for Update.
  /// </summary>
  public void UpdateScale() {
    _ModifiedActorScale = Singleton<GameInfo>.Instance.GameStatsData.ActorScale * LocalActorScale;
    transform.localScale = BaseScale * _ModifiedActorScale;
  }

  void RegisterListener(DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.OnAnimationEventTriggered += OnAnimationEventTriggeredForInstance;
  }

  /// <summary>
  /// Forwards an instance's event only when that instance is the one chosen for the current
  /// direction, so events from hidden directional instances are dropped.
  /// </summary>
  void OnAnimationEventTriggeredForInstance(DirectionalAnimationInstance instance, string name) {
    if (OnAnimationEventTriggered == null) {
      return;
    }

    if (GetInstance(m_Direction) != instance) {
      return;
    }

    OnAnimationEventTriggered(name);
  }

  /// <summary>
  /// With ShouldFlip, west-facing diagonals map to the right-facing instances; cardinal directions and None give
  /// null, and every caller of this method checks for null.
  /// </summary>
  DirectionalAnimationInstance GetInstance(Direction direction) {
    if (SingleInstance) {
      return Single;
    }

    switch (direction) {
      case Direction.NorthWest:
        if (!ShouldFlip) {
          return UpLeft;
        }
        return UpRight;
      case Direction.NorthEast:
        return UpRight;
      case Direction.SouthWest:
        if (!ShouldFlip) {
          return DownLeft;
        }
        return DownRight;
      case Direction.SouthEast:
        return DownRight;
    }

    return null;
  }

  /// <summary>
  /// While hidden only the direction is stored; the base update, parameters and visibility wait
  /// until SetVisible(true) calls back here.
  /// </summary>
  public override void SetDirection(Direction direction) {
    _Direction = direction;

    if (_Hidden) {
      return;
    }

    base.SetDirection(_Direction);

    UpdateDirectionalAnimationParameterValues(_Direction);

    if (!SingleInstance) {
      ShowInstance(_Direction);
    }
  }

  /// <summary>
  /// Encodes the direction as two floats, each -1, 0 or 1; SouthWest gives Vertical -1 and
  /// Horizontal -1, and None leaves both at 0.
  /// </summary>
  private void UpdateDirectionalAnimationParameterValues(Direction direction) {
    float vertical = 0;
    float horizontal = 0;

    switch (direction) {
      case Direction.North: vertical = 1; break;
      case Direction.South: vertical = -1; break;
      case Direction.West: horizontal = -1; break;
      case Direction.East: horizontal = 1; break;
      case Direction.NorthEast: vertical = 1; horizontal = 1; break;
      case Direction.NorthWest: vertical = 1; horizontal = -1; break;
      case Direction.SouthEast: vertical = -1; horizontal = 1; break;
      case Direction.SouthWest: vertical = -1; horizontal = -1; break;
    }

    SetFloat("Vertical", vertical);
    SetFloat("Horizontal", horizontal);
  }

  /// <summary>
  /// Stores the colour that ResetColor returns to, then applies it at once.
  /// </summary>
  public override void SetBaseColor(Color value) {
    BaseColor = value;
    SetColor(value);
  }

  public override void ResetColor() {
    SetColor(BaseColor);
  }

  Color _CurrentColor;
  public override void SetColor(Color value) {
    _CurrentColor = value;

    if (SingleInstance) {
      SetColor(value, Single);
      return;
    }

    SetColor(value, UpLeft);
    SetColor(value, UpRight);
    SetColor(value, DownLeft);
    SetColor(value, DownRight);
  }

  public override Color GetColor() {
    return _CurrentColor;
  }

  public override void SetAlpha(float value) {
    if (SingleInstance) {
      SetAlpha(value, Single);
      return;
    }

    SetAlpha(value, UpLeft);
    SetAlpha(value, UpRight);
    SetAlpha(value, DownLeft);
    SetAlpha(value, DownRight);
  }

  void SetAlpha(float value, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetAlpha(value);
  }

  /// <summary>
  /// Routing order is SingleInstance first, then SetAllDirectionalAnimations, else only the current
  /// direction's instance; SetFloat, ResetTrigger and ResetAllTriggers route the same way.
  /// </summary>
  public override void SetBool(string name, bool value) {
    if (SingleInstance) {
      SetBool(name, value, Single);
      return;
    }

    if (SetAllDirectionalAnimations) {
      SetBool(name, value, UpLeft);
      SetBool(name, value, UpRight);
      SetBool(name, value, DownLeft);
      SetBool(name, value, DownRight);
      return;
    }

    SetBool(name, value, GetInstance(m_Direction));
  }

  /// <summary>
  /// Missing instances are skipped, so directional fields may be left unassigned.
  /// </summary>
  void SetBool(string name, bool value, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetBool(name, value);
  }

  public override void SetFloat(string name, float value) {
    if (SingleInstance) {
      SetFloat(name, value, Single);
      return;
    }

    if (SetAllDirectionalAnimations) {
      SetFloat(name, value, UpLeft);
      SetFloat(name, value, UpRight);
      SetFloat(name, value, DownLeft);
      SetFloat(name, value, DownRight);
      return;
    }

    SetFloat(name, value, GetInstance(m_Direction));
  }

  void SetFloat(string name, float value, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetFloat(name, value);
  }

  void SetColor(Color value, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetColor(value);
  }

  public override void Blink(Color blinkColor, int numberOfBlinks) {
    if (SingleInstance) {
      Blink(blinkColor, numberOfBlinks, Single);
      return;
    }

    Blink(blinkColor, numberOfBlinks, UpLeft);
    Blink(blinkColor, numberOfBlinks, UpRight);
    Blink(blinkColor, numberOfBlinks, DownLeft);
    Blink(blinkColor, numberOfBlinks, DownRight);
  }

  void Blink(Color blinkColor, int numberOfBlinks, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.StartBlink(blinkColor, numberOfBlinks);
  }

  /// <summary>
  /// Returns null when GetInstance finds no instance for the current direction.
  /// </summary>
  public override AnimationSocket GetAnimationSocket(string name) {
    if (SingleInstance) {
      return GetAnimationSocket(name, Single);
    }

    var instance = GetInstance(m_Direction);
    return GetAnimationSocket(name, instance);
  }

  AnimationSocket GetAnimationSocket(string name, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return null;
    }

    return instance.GetAnimationSocket(name);
  }

  /// <summary>
  /// Applies the skin to every instance so later direction changes show the same skin.
  /// </summary>
  public void SetSkin(string name) {
    if (SingleInstance) {
      SetSkin(name, Single);
      return;
    }

    SetSkin(name, UpLeft);
    SetSkin(name, UpRight);
    SetSkin(name, DownLeft);
    SetSkin(name, DownRight);
  }

  void SetSkin(string name, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetSkin(name);
  }

  /// <summary>
  /// allInstances takes priority over SingleInstance: with both set, the trigger goes to the four
  /// directional instances and not to Single.
  /// </summary>
  public override void SetTrigger(string name, bool allInstances = false) {
    if (SingleInstance && !allInstances) {
      SetTrigger(name, Single);
      return;
    }

    if (allInstances || SetAllDirectionalAnimations) {
      SetTrigger(name, UpLeft);
      SetTrigger(name, UpRight);
      SetTrigger(name, DownLeft);
      SetTrigger(name, DownRight);
      return;
    }

    SetTrigger(name, GetInstance(m_Direction));
  }

  public override void ResetTrigger(string name) {
    if (SingleInstance) {
      ResetTrigger(name, Single);
      return;
    }

    if (SetAllDirectionalAnimations) {
      ResetTrigger(name, UpLeft);
      ResetTrigger(name, UpRight);
      ResetTrigger(name, DownLeft);
      ResetTrigger(name, DownRight);
      return;
    }

    ResetTrigger(name, GetInstance(m_Direction));
  }

  void SetTrigger(string name, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.SetTrigger(name);
  }

  void ResetTrigger(string name, DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.ResetTrigger(name);
  }

  public override void ResetAllTriggers() {
    if (SingleInstance) {
      ResetAllTriggers(Single);
      return;
    }

    if (SetAllDirectionalAnimations) {
      ResetAllTriggers(UpLeft);
      ResetAllTriggers(UpRight);
      ResetAllTriggers(DownLeft);
      ResetAllTriggers(DownRight);
      return;
    }

    ResetAllTriggers(GetInstance(m_Direction));
  }

  void ResetAllTriggers(DirectionalAnimationInstance instance) {
    if (instance == null) {
      return;
    }

    instance.ResetAllTriggers();
  }

  public override void SetPlaybackSpeed(float value) {
    SetPlaybackSpeed(UpLeft, value);
    SetPlaybackSpeed(UpRight, value);
    SetPlaybackSpeed(DownLeft, value);
    SetPlaybackSpeed(DownRight, value);
  }

  public void SetPlaybackSpeed(DirectionalAnimationInstance instance, float value) {
    if (instance != null) {
      instance.SetPlaybackSpeed(value);
    }
  }

  /// <summary>
  /// With ShouldFlip, only the right-facing pair, or the down pair when HorizontalOnly is set, is
  /// toggled, and a west facing comes from a 180-degree Y rotation plus an offset. Without
  /// ShouldFlip, each diagonal shows its own instance and hides the other three. Cardinal
  /// directions hit default and leave visibility unchanged.
  /// </summary>
  void ShowInstance(Direction direction) {
    if (ShouldFlip) {
      if (HorizontalOnly) {
        // North and south are treated alike here; only the east or west side decides.
        switch (direction) {
          case Direction.NorthEast:
          case Direction.SouthEast:
            DownRight.SetVisible(false);
            DownLeft.SetVisible(true);
            DownLeft.transform.localRotation = Quaternion.Euler(0, 0, 0);
            DownLeft.transform.localPosition = DownLeftOffset;
            return;
          case Direction.NorthWest:
          case Direction.SouthWest:
            DownLeft.SetVisible(false);
            DownRight.SetVisible(true);
            DownRight.transform.localRotation = Quaternion.Euler(0, 180f, 0);
            DownRight.transform.localPosition = DownRightOffset;
            return;
          default: return;
        }
      }

      switch (direction) {
        case Direction.NorthEast:
          UpRight.SetVisible(true);
          DownRight.SetVisible(false);
          // Rotation and offset are set every time because the same UpRight object is also used,
          // rotated, for NorthWest.
          UpRight.transform.localRotation = Quaternion.Euler(0, 0, 0);
          UpRight.transform.localPosition = UpRightOffset;
          return;
        case Direction.NorthWest:
          UpRight.SetVisible(true);
          UpRight.transform.localRotation = Quaternion.Euler(0, 180f, 0);
          DownRight.SetVisible(false);
          UpRight.transform.localPosition = UpLeftOffset;
          return;
        case Direction.SouthEast:
          UpRight.SetVisible(false);
          DownRight.SetVisible(true);
          DownRight.transform.localRotation = Quaternion.Euler(0, 0, 0);
          DownRight.transform.localPosition = DownRightOffset;
          return;
        case Direction.SouthWest:
          UpRight.SetVisible(false);
          DownRight.SetVisible(true);
          DownRight.transform.localRotation = Quaternion.Euler(0, 180f, 0);
          DownRight.transform.localPosition = DownLeftOffset;
          return;
        default: return;
      }
    } else {
      switch (direction) {
        case Direction.NorthEast:
          UpRight.SetVisible(true);
          UpLeft.SetVisible(false);
          DownLeft.SetVisible(false);
          DownRight.SetVisible(false);
          break;
        case Direction.NorthWest:
          UpRight.SetVisible(false);
          UpLeft.SetVisible(true);
          DownLeft.SetVisible(false);
          DownRight.SetVisible(false);

          break;
        case Direction.SouthEast:
          UpRight.SetVisible(false);
          UpLeft.SetVisible(false);
          DownLeft.SetVisible(false);
          DownRight.SetVisible(true);

          break;
        case Direction.SouthWest:
          UpRight.SetVisible(false);
          UpLeft.SetVisible(false);
          DownLeft.SetVisible(true);
          DownRight.SetVisible(false);
          break;
        default: return;
      }
    }
  }
}
