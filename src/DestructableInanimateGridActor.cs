/*
 * Any damage at all sends the state machine from InanimateGridActor to Destroying, and IsDieing
 * reports true from that moment. Entering Destroying plays the debris sound, pops every rubble
 * piece, waits 0.1 seconds and then calls Kill. Taking damage also plays the hit sound and a white
 * blink whenever the amount is above zero.
 */
using System.Collections;
using UnityEngine;
using MonsterLove.StateMachine;


public class DestructableInanimateGridActor : InanimateGridActor
{
    public GameObject[] Rubble;
    /// <summary>
    /// The amount is ignored, so a hit of 0 still destroys the object.
    /// </summary>
    protected override void OnTakenDamage(int amount, Direction direction, DamageType type)
    {
        _StateCtrl.ChangeState(InanimateGridActor.State.Destroying);
    }

    public override bool IsDieing()
    {
        return _StateCtrl.IsOrWillBeState(InanimateGridActor.State.Destroying);
    }

    protected override IEnumerator PlayOnTakeDamageEffects(int amount, Direction direction, DamageType damageType, object source)
    {
        if (amount > 0)
        {
            PlayOnHitSound();
        }

        if (amount > 0 && Animator != null)
        {
            Animator.Blink(Color.white, 2);
        }

        yield return null;
    }

    private IEnumerator DestructionSequence()
    {
        AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.DebrisBreak);
        BlowawayRubble();
        yield return new WaitForSeconds(0.1f);
    }

    private void BlowawayRubble()
    {
        foreach (var rub in Rubble)
        {
            // Each Rubble entry must carry a PopOffEffect component, or GetComponent returns null
            // here.
            rub.GetComponent<PopOffEffect>().Activate();
        }
    }

    public override bool BlocksMovement()
    {
        return true;
    }

    /// <summary>
    /// MonsterLove calls this when the machine enters Destroying, matching the state by method
    /// name. Kill runs only after the rubble has been launched and the short delay has passed.
    /// </summary>
    IEnumerator Destroying_Enter()
    {
        yield return DestructionSequence();
        Kill();
    }
}
