/*
 * A boss crystal enemy that can't be teleported by others but teleports itself to a random valid
 * spot after surviving any non-poison damage. InitAbilitites must be called with the boss to set
 * up the summon and fireball abilities. In Idle it then waits a turn and runs the first pooled
 * ability that can perform, repeating forever. Its own death sequence detonates the gems, fades
 * the music and waits for the crystal to explode. It then records the kill and leaves a blocking
 * status and a portal on the death tile before Kill.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilites;
using DG.Tweening;
using MonsterLove.StateMachine;
using UnityEngine;

public class LichBrokenStaffTipCrystal : GridEnemyController
{
	public enum States
	{
		Idle,
		Dying,
	}
	
	[Header("Shake")]
	public float ShakeDuration = 2f;
	public float ShakeStrength = 1f;
	public int ShakeVibro = 1;
	public float ShakeRandom = 90;
	public bool ShakeFadeOut = true;
	public Ease ShakeEase;
	public float MusicFadeAwayTime = 1f;

	public LichSummonAbility SummonAbility;
	public LichFireballAbility FireballAbility;
	StateMachine<States> _StateCtrl;
	public CrystalLightingController LightningCtrl;
	
	public LichGemController GemCtrl;

	Task _behavior;
	
	List<LichBossAbility> _AbilityPool = new List<LichBossAbility>();
	
	NodeParameter<LichBossAbility> _NextAbility = new NodeParameter<LichBossAbility>();

	public override bool CanBeTeleported
	{
		get { return false; }
	}

	public override bool IsDieing()
	{
		return _StateCtrl.IsOrWillBeState(States.Dying);
	}
	
	public void InitAbilitites(BlockBossController boss)
	{
		SummonAbility.Initialize(boss);
		FireballAbility.Initialize(boss);
		
		_AbilityPool.AddIfUnique(SummonAbility);
		_AbilityPool.AddIfUnique(FireballAbility);
		// Every pooled ability receives the gem controller and animator and starts at power level
		// 0.
		foreach(var ability in _AbilityPool)
		{
			ability.GemCtrl = GemCtrl;
			ability.AnimationCtrl = Animator;
			ability.InitForPowerLevel(0);
		}
	}

	protected override void Awake()
	{
		// The state machine is created before base.Awake, and entering Idle builds the ability
		// loop straight away.
		_StateCtrl = StateMachine<States>.Initialize(this);
		_StateCtrl.ChangeState(States.Idle);
		base.Awake();
	}
	
	public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None, DamageType damageType = DamageType.Normal)
	{
		yield return base.ApplyDamage(amount, source, direction, damageType);
		// It teleports only if still alive after the hit and the damage isn't poison, so poison
		// ticks leave it in place.
		if(damageType != DamageType.Poison && HealthCtrl.HealthPoints.value>0)
		{
			yield return Teleport();
		}
	}

	public override void Death(object source)
	{
		base.Death(source);
		_StateCtrl.ChangeState(States.Dying);
	}

	protected virtual void SpawnPortal(TileBase tile)
	{
		tile.ApplyTileStatus<FinalLichBonkPortalTileStatus>(null, StatusDurationType.Forever, 1);
	}
	
	public IEnumerator Teleport()
	{
		// No teleport once dying, and a null spot from the tile leaves the crystal where it is.
		if(IsDieing())
		{
			yield break;
		}
		
		// Requires _CurrentTile to hold the crystal's tile.
		var teleLoc = _CurrentTile.Value.GetValidRandomTeleportSpot();
		if(teleLoc == null)
		{
			yield break;
		}
		yield return TeleportMove(teleLoc, Direction.None, false, false, true);
	}

	bool CanPerformAddtionalAbilitiesFromPool()
	{
		// True when any pooled ability is enabled, even if none can perform this turn;
		// PopNextAbility may then return null.
		return _AbilityPool.Any(a => a.AbilityEnabled);
	}
	
	LichBossAbility PopNextAbility()
	{
		// Chooses by pool order, so the summon ability wins over fireball whenever both can
		// perform.
		return _AbilityPool.FirstOrDefault(a => a.CanPerformAbility());
	}
	
	Task Behavior()
	{
		// Each pass waits one turn before checking whether an ability can be used.
		return new Repeater(
			new WaitTurns(1),
			new IfTrue(()=>CanPerformAddtionalAbilitiesFromPool())
			{
				TrueTask = new Sequencer(
					new PerformAction(()=>{_NextAbility.Value = PopNextAbility(); }),
					new ExecuteBossAbility<LichBossAbility>(_NextAbility)
				),
				CheckEveryPass = true
			}
		){repeatForever = true, endOnFailure = false};
	}

	void Idle_Enter()
	{
		_behavior = Behavior();
		
	}
	
	void Idle_Update()
	{
		_behavior.Update();
	}

	
	IEnumerator Dying_Enter()
	{
		yield return DeathSequence();
	}

	protected override void OnEnterTile(IOccupiable space)
	{
		base.OnEnterTile(space);
		if(space!=null)
		{
		    // Keeps the lightning rooted on the crystal's new tile; the cast assumes a tile space.
		    LightningCtrl.UpdateRootTile((TileBase)space);
		}
	}
	
	protected override IEnumerator DeathSequence()
	{
		// Unlike the base sequence, it doesn't wait for knockback and casts the death space
		// straight to a tile.
		var deathSpace = DominateSpace != null ? DominateSpace : LastSpace;
		TileBase deathTile = (TileBase)deathSpace;
		Animator.SetTrigger("Dying", false);
		
		// Gem detonation runs alongside; only the crystal explosion is awaited before the kill is
		// recorded.
		StartCoroutine(GemCtrl.DetonateGems());
		Singleton<MusicController>.Instance.FadeAwayCurrent(MusicFadeAwayTime);
		yield return GemCtrl.LichCrystal.Explode();
		EnemyKilledStateTracking();
		LeaveAll(false);
		
		deathTile.ApplyTileStatus<BlockedEnemyMovementTileStatus>(null, StatusDurationType.Turns, 2);
		// The portal is applied with a Forever duration, after the two-turn movement block on the
		// same tile.
		SpawnPortal(deathTile);
		MessageController.SendMessage("gridActorDying", this);
		Kill();
	}
	
}
