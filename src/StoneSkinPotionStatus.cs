/// <summary>
/// Turns the actor into a statue: starting the status plays three stone hits over half a second,
/// then hides the actor and attaches the potion's particle effect to it. While the status is
/// active, every incoming hit is avoided with a chip effect. Stopping it shows the actor again and
/// despawns the effect.
/// </summary>
public class StoneSkinPotionStatus : PotionStatus {

	UnityEngine.GameObject SpawnedEffect;

	/// <summary>
	/// The base start is not called; the coroutine provides the visuals instead.
	/// </summary>
	protected override void StartStatusEffect() { 
		StartCoroutine(SpawnStatue());
	}

	System.Collections.IEnumerator SpawnStatue()
	{
		AudioHelper.PlaySfx(Sfx.HitStone, false, 1f, 1f, false);
		yield return new UnityEngine.WaitForSeconds(0.2f);
		AudioHelper.PlaySfx(Sfx.HitStone, false, 1f, 1f, false);
		yield return new UnityEngine.WaitForSeconds(0.2f);
		AudioHelper.PlaySfx(Sfx.HitStone, false, 1f, 1f, false);
		yield return new UnityEngine.WaitForSeconds(0.1f);
		AudioHelper.PlaySfx(Sfx.DebrisBreak, false, 1f, 1f, false);
		Actor.SetVisable(false);
		
		SpawnedEffect = EffectExtensions.Spawn(Metadata.PotionActiveParticleEffect, Actor.ActorPosition).AttachTo(Actor.gameObject).SetLocalPosition(UnityEngine.Vector3.zero);
		
	}

	public override void OnStartMovement(){
        AudioHelper.PlaySfx(Sfx.ImpactLight, false, 1f, 1f, false);
    }

	public override bool ShouldAvoidDamage() {
		AudioHelper.PlaySfx(Sfx.HitStone, false, 1f, 1f, false);
        AudioHelper.PlaySfx(Sfx.PlayerHitInvulnerable, false, 1f, 1f, false);
        Singleton<EffectFactory>.Instance.Stone_HitChip.Spawn(Actor.CenterOfMass);
        return true;
    }

	protected override void StopStatusEffect(bool playEffects = true) {
		AudioHelper.PlaySfx(Sfx.DebrisBreak, false, 1f, 1f, false);

		SpawnedEffect.Despawn();
		Actor.SetVisable(true);

		base.StopStatusEffect(playEffects);
	}
}
