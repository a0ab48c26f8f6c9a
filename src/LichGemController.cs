/*
 * Owns the lich's ring of gems and its central crystal, and coordinates them for spells. Awake
 * reuses any gems already in the scene or spawns one per home socket, spaces the gems at home
 * evenly around the ring, and creates the crystal. Each frame it spins the ring and pushes Radius
 * into every socket. SendOutGems dispatches gems to spaces, the zap and stasis coroutines drive
 * their beams, and RecallGems or DetonateGems ends the cycle. StartStasisGrab follows the target
 * until endStasisGrab sets _GemRootRecalling; endStasisGrab then flies GemRoot back and clears the
 * flag.
 */
using Assets.Scripts.Utilites;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;

public class LichGemController : MonoBehaviour
{
    public float ColorShiftDuration = 1;
    public float RotationSpeed = 1;
    public List<LichGem> Gems;
    public LichGem GemPrefab;
    public Transform SpinTransform;
    public float Radius = 2.5f;
    public List<GemSocket> GemHomeSockets;
    public LichCrystal LichCrystal;
    public Transform LichCrystalSocket;
    public LichCrystal LichCrystalPrefab;
    public Transform GemRootSocket;
    public Transform GemRoot;
    public SpriteRenderer MainGem;
    public Color[] StartingGemColors;
    /// <summary>
    /// Passed to every gem's RotationConstraint in LichGem.Initialize.
    /// </summary>
    public ConstraintSource GemRootSrcConstraint;
    /// <summary>
    /// Pause between successive detonations in DetonateGems.
    /// </summary>
    private float TimeBetweenGemDetonations = 0.25f;
    public bool GemStartRevealed;

    /// <summary>
    /// Set only while endStasisGrab runs; it is the exit signal for StartStasisGrab's follow loop.
    /// </summary>
    bool _GemRootRecalling = false;

    public FacingDirectionPositionAdjustment DirectionalAdjustments;

    void Update()
    {
        SpinTransform.Rotate(new Vector3(0, 0, 1) * RotationSpeed * Time.deltaTime);
        foreach (GemSocket socket in GemHomeSockets)
        {
            // Reapplied every frame, so changing Radius at run time resizes the ring immediately.
            socket.SetRadius(Radius);
        }
    }

    public void StartGemRevealSequence(int gemIndex)
    {
        Gems[gemIndex].StartGemRevealSequence();
    }

    public void SpawnGems()
    {
        Gems.Clear();
        for (int socketIndex = 0; socketIndex < GemHomeSockets.Count; socketIndex++)
        {
            GemSocket socket = GemHomeSockets[socketIndex];
            // StartingGemColors is indexed by socket, so it needs at least as many entries as
            // GemHomeSockets.
            Color startingColor = StartingGemColors[socketIndex];
            // Instantiated with no parent, so these gems are not children of the controller;
            // OnDestroy removes them explicitly.
            LichGem instance = Instantiate(GemPrefab);
            instance.Initialize(this, socket, startingColor, GemStartRevealed);
            Gems.Add(instance);
        }
    }

    public void AttachGems(LichGem[] gems)
    {
        Gems.Clear();
        for (int gemIndex = 0; gemIndex < gems.Length; gemIndex++)
        {
            // Pairs gems with sockets by index, so the gems array cannot be longer than
            // GemHomeSockets.
            GemSocket socket = GemHomeSockets[gemIndex];
            LichGem gem = gems[gemIndex];
            gem.AttachGem(this, socket);
            Gems.Add(gem);
        }
    }

    public void DespawnGems()
    {
        foreach (LichGem gem in Gems)
        {
            Destroy(gem.gameObject);
        }
        // Clearing after the loop keeps the list from changing while it is enumerated.
        Gems.Clear();
    }

    public void SetGemColors(Color color)
    {
        foreach (LichGem gem in Gems)
        {
            // Tweened over ColorShiftDuration rather than set at once.
            gem.SetColor(color, ColorShiftDuration);
        }
    }

    void Awake()
    {
        InitGems();
        UpdateGemSpacing();
        SpawnLichCrystal();
    }

    void InitGems()
    {
        // Gems already present anywhere in the scene are adopted instead of spawning new ones.
        LichGem[] allGems = FindObjectsOfType<LichGem>();
        if (allGems.Any())
        {
            AttachGems(allGems);
        }
        else
        {
            SpawnGems();
        }
    }

    void SpawnLichCrystal()
    {
        LichCrystal = Instantiate(LichCrystalPrefab, LichCrystalSocket);
        // Instantiated under LichCrystalSocket; zeroing the local position centers it on the
        // socket.
        LichCrystal.gameObject.SetLocalPosition(Vector3.zero);
        // Matches the gems' starting state: visible when revealed, fully faded otherwise.
        LichCrystal.SetFade(GemStartRevealed ? 1 : 0);
    }

    public IEnumerator TeleportSpell()
    {
        yield return LichCrystal.TeleportSpell();
    }

    public void StartCastingAllGems()
    {
        foreach(var gem in Gems)
        {
            gem.StartCastingEffect();
        }
    }

    public void StopCastingGems()
    {
        foreach (LichGem gem in Gems)
        {
            gem.StopCastingEffect();
        }
    }

    public void StartSuperAttack()
    {
        LichCrystal.StartPowerfulCharge();
    }

    public void ResetGemColors()
    {
        foreach (LichGem gem in Gems)
        {
            gem.SetColor(gem.DefaultColor, ColorShiftDuration);
        }
    }

    public List<LichGem> SendOutGems(List<IOccupiable> spaces, Vector3 offset)
    {
        List<LichGem> outboundGems = new List<LichGem>();
        for(int spaceIndex = 0; spaceIndex < spaces.Count; spaceIndex++)
        {
            // Spaces and gems pair by index, and the loop stops at the shorter list. For example,
            // 5 spaces and 3 gems send out 3 gems, each with the same offset.
            if(spaceIndex >= Gems.Count)
            {
                break;
            }
            LichGem gem = Gems[spaceIndex];
            gem.SendOut(spaces[spaceIndex], offset);
            outboundGems.Add(gem);
        }
        // Re-spaces the gems still at home to close the gaps left by those that departed.
        UpdateGemSpacing();
        return outboundGems;
    }

    public void SetFade(float value)
    {
        SetCrystalFade(value);
        foreach (LichGem gem in Gems)
        {
            gem.Fade(value);
        }
    }

    public void SetCrystalFade(float value)
    {
        LichCrystal.SetFade(value);
    }

    public void SetDirection(Direction direction)
    {
        DirectionalAdjustments.SetDirection(direction);
    }

    void UpdateGemSpacing()
    {
        // Outbound gems are excluded, so only those left in the ring share the circle.
        var homeGems = Gems.Where(g => g.IsOutBound() == false).ToList();
        if (homeGems.Count <= 1)
            return;

        // Uses integer division. Three home gems give 120-degree slices at 0, 120 and 240. Seven
        // give 51 degrees each, leaving a 9-degree gap. With one gem or none, the early return
        // leaves the angles as they were.
        int slices = 360 / homeGems.Count;
        for (int gemIndex = 0; gemIndex < homeGems.Count; gemIndex++)
        {
            var gem = homeGems[gemIndex];
            gem.HomeSocket.SetOffsetAngle(new Vector3(0, 0, gemIndex * slices));
        }
    }

    public void RecallGems()
    {
        foreach(var gem in Gems)
        {
            gem.Recall();
        }
        // Runs after Recall, when recalling gems are no longer outbound, so every returning gem is
        // counted.
        UpdateGemSpacing();
    }

    [Header("Stasis")]
    public EffectFactory.Effect StasisCenterEffect;
    GameObject _stasisCenterEffectInstance;
    public LichZapBeamEffect StasisBeamEffect;

    public IEnumerator StartStasisGrab(Transform target, float travelTime, Vector3 offset)
    {
        // Detached from its socket so it can move to the target independently of the lich.
        GemRoot.AttachTo(null);
        var startPosition = GemRoot.position;
        var step = 0.0f;

        while(step < 1.0)
        {
            // step advances by deltaTime / travelTime and reaches 1 after about travelTime
            // seconds; for example, 0.5 s at 60 fps takes about 30 frames.
            step += Time.deltaTime / travelTime;
            GemRoot.position = Vector3.Lerp(startPosition, target.transform.position + offset, step);

            yield return new WaitForEndOfFrame();
        }

        foreach (var gem in Gems)
        {
            // The zaps start only once GemRoot has arrived.
            gem.StartZap(target.transform, offset);
        }

        _stasisCenterEffectInstance = StasisCenterEffect.Spawn(GemRoot.position)
            .AttachTo(GemRoot.gameObject)
            .ZeroLocalPosition();

        // Holds GemRoot on the target until endStasisGrab sets the flag, so this coroutine ends
        // only after that call.
        while(_GemRootRecalling == false)
        {
            GemRoot.position = target.transform.position + offset;
            yield return new WaitForEndOfFrame();
        }        
    }

    public IEnumerator ZapActivatedGems(Vector3 offset, Color color, float duration)
    {
        foreach (var gem in Gems)
        {
            // All gems zap in parallel; a gem that is not at a destination ends its Zap at once.
            StartCoroutine(gem.Zap(offset, color, duration));
        }

        yield return new WaitForSeconds(duration);
    }

    public IEnumerator CrystalZap(Transform target, Vector3 offset, float duration)
    {
        StasisBeamEffect.EndOffset = offset;
        yield return StasisBeamEffect.PlayZap(LichCrystal.transform, target, duration);
    }

    public IEnumerator endStasisGrab(float gemRecallTime = 1f)
    {
        // The casting effects stop first, then each gem's beam ends.
        StopCastingGems();
        foreach (var gem in Gems)
        {
            gem.EndZap();
        }
        // Expects StartStasisGrab to have already spawned the center effect.
        _stasisCenterEffectInstance.Fizzle(fromSize: 0.0f);
        _GemRootRecalling = true;
        float step = 0.0f;
        var startPosition = GemRoot.position;
        while (step < 1.0)
        {
            step += Time.deltaTime / gemRecallTime;
            GemRoot.position = Vector3.Lerp(startPosition, GemRootSocket.position, step);

            yield return new WaitForEndOfFrame();
        }
        // Reparented and reset so GemRoot follows the socket again with no leftover rotation or
        // offset.
        GemRoot.AttachTo(GemRootSocket);
        GemRoot.localRotation = Quaternion.identity;
        GemRoot.localPosition = Vector3.zero;
        _GemRootRecalling = false;
    }

    public IEnumerator DetonateGems()
    {
        // The shuffle runs on a copy, so Gems keeps its order for DespawnGems.
        var random = new List<LichGem>(Gems);
        random.Shuffle();
        for (int gemIndex = 0; gemIndex < random.Count; gemIndex++)
        {
            random[gemIndex].Detonate();
            // The pause follows every detonation, including the last. With 4 gems and 0.25 s
            // spacing, all are destroyed about 1 s after the first detonation.
            yield return new WaitForSeconds(TimeBetweenGemDetonations);
        }
        DespawnGems();
    }

    public PowerAura PowerAuraPrefab;

    void OnDestroy()
    {
        // Also removes the gems, since spawned gems are not children of this object.
        DespawnGems();
    }
}
