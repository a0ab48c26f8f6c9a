/*
 * On Start, loops one jump in place forever, JumpPower high and JumpDuration seconds long, shaped
 * by the JumpEase curve.
 */
using UnityEngine;
using DG.Tweening;

public class PlungeJump : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve JumpEase;

    [SerializeField]
    public int JumpPower = 20;

    [SerializeField]
    public float JumpDuration = 1f;

    private void Start()
    {
        transform
            .DOJump(transform.position, JumpPower, 1, JumpDuration)
            .SetEase(JumpEase)
            .SetLoops(-1);
    }
}
