/*
 * Knocks an object loose and removes it. Activate detaches it and attaches a smoke trail. It then
 * frees its Rigidbody and pushes it with force and torque passed through RandomOffset. After a
 * jittered delay it blinks the object and destroys it along with the trail. Awake makes the
 * Rigidbody kinematic so it stays put until activated, and AutoPlay starts the sequence on Start.
 */
using System.Collections;
using static EffectFactory;
using UnityEngine;

public class PopOffEffect : MonoBehaviour
{
    public float DislodgeTimeBeforeFade = 0.5f;

    public float DislodgeTimeOffset = 0.1f;

    public float DislodgeFadeTime = 0.5f;

    public int NumberOfBlinks = 3;

    private GameObject _SmokeEffectInstance;

    public Effect SmokeTrailEffect;

    public bool AutoPlay = false;

    private Rigidbody rb;

    public Vector3 DislodgeForce;

    public Vector3 AllowedForceOffset;

    public Vector3 DislodgeTorque;

    public Vector3 AllowedTorqueOffset;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }
    }

    private void Start()
    {
        if (AutoPlay)
        {
            Activate();
        }
    }

    public void Activate()
    {
        StartCoroutine(DislodgeEffect());
    }

    private IEnumerator DislodgeEffect()
    {
        // Unparenting first lets the physics push move the object independently of its former
        // parent's transform.
        transform.SetParent(null);
        _SmokeEffectInstance = SmokeTrailEffect
            .Spawn(transform.position)
            .AttachTo(gameObject);

        if (rb != null)
        {
            rb.isKinematic = false;
            rb.AddForce(DislodgeForce.RandomOffset(AllowedForceOffset));
            rb.AddTorque(DislodgeTorque.RandomOffset(AllowedTorqueOffset));
        }

        yield return new WaitForSeconds(DislodgeTimeBeforeFade.RandomOffset(DislodgeTimeOffset));
        BlinkingSpriteEffect.StartBlinkEffect(gameObject, NumberOfBlinks, DislodgeFadeTime);
        yield return new WaitForSeconds(DislodgeFadeTime.RandomOffset(0.1f));

        _SmokeEffectInstance.Fizzle(1f, 0f, true);
        Destroy(gameObject);
    }
}
