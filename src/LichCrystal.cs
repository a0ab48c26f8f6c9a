/*
 * Spawns spell effects on a crystal and times them: a charging effect, a teleport effect held for
 * TeleportDuration, and an explosion whose build-up sound runs for InstabilityDuration before an
 * impact sound.
 */
using System.Collections;
using UnityEngine;

public class LichCrystal : MonoBehaviour
{
    public SpriteRenderer Fade;
    public SpriteRenderer Fill;
    public SpriteRenderer Rainbow;

    public EffectFactory.Effect PowerfulChargingEffect;
    public EffectFactory.Effect TeleportSpellEffect;
    public EffectFactory.Effect ExplosionEffect;

    public float TeleportDuration = 5f;
    public float InstabilityDuration = 5f;

    public void StartPowerfulCharge()
    {
        PowerfulChargingEffect.Spawn(transform.position).AttachTo(gameObject).ZeroLocalRotation();
    }

    public IEnumerator TeleportSpell()
    {
        TeleportSpellEffect.Spawn(transform.position).AttachTo(gameObject).ZeroLocalRotation();

        yield return new WaitForSeconds(TeleportDuration);
    }

    public IEnumerator Explode()
    {
        ExplosionEffect.Spawn(transform.position);

        var sfx = Singleton<GameInfo>.Instance.MainSfxLib;

        var buildUp = AudioHelper.PlaySfx(sfx.SpellSuperTrigger);

        yield return new WaitForSeconds(InstabilityDuration);

        AudioHelper.FadeOut(buildUp, 0f);

        AudioHelper.PlaySfx(sfx.SpellSuperImpact);
    }

    public void SetFade(float value)
    {
        // Alpha is inverted: value 0 leaves the sprite opaque and 1 makes it fully transparent.
        Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, 1 - value);
    }

}
