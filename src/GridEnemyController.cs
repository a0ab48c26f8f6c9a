/*
 * Abstract base for grid enemies. In Awake it builds a set of shared behavior-tree tasks that
 * subclasses combine with their own attacks. It keeps node parameters such as the current tile,
 * space and speed in step with movement and stat changes. On the first turn of a floor,
 * UniversalBehavior waits, then runs the stun, fear, confused and patrol branches as their flags
 * allow. Death credits the killer and the perk store before the base death. DeathSequence then
 * records kill stats, leaves the tile, drops items, plays effects and calls Kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class GridEnemyController : GridActorController
{
	public bool HasTileIndicator = true;
	public bool CanSpawnWithLoot = true;
	public Vector3 UIelementPlacementOffset;
	public ActorUiInstanceData UIElement;

	public CanvasGroup SpawnedUiCanvasGroup;

	
	[Header("Base Behaviors")]
	public bool PatrolBehavior = true;
	public bool StunBehavior = true;
	public bool HasConfusedBehavior = true;
	
	/// <summary>
	/// Node parameters are shared value holders read and written by behavior tasks; OnEnterTile and
	/// UpdateModifiedStats keep the current tile, space and speed up to date.
	/// </summary>
	protected NodeParameter<Direction>  _FacingDirection = new NodeParameter<Direction>();
	protected NodeParameter<Direction>  _TargetDirection = new NodeParameter<Direction>();
	protected NodeParameter<TileBase>   _CurrentTile = new NodeParameter<TileBase>();
	public NodeParameter<IOccupiable>  CurrentSpace  = new NodeParameter<IOccupiable>();
	protected NodeParameter<TileBase>   _TargetTile = new NodeParameter<TileBase>();
	protected NodeParameter<TileBase>   _PatrolTarget = new NodeParameter<TileBase>();
	protected NodeParameter<Direction>  TargetDir = new NodeParameter<Direction>();
	protected NodeParameter<List<IOccupiable>>   TargeSpaces = new NodeParameter<List<IOccupiable>>();
	protected NodeParameter<TileBase>   FearSource = new NodeParameter<TileBase>();
	protected NodeParameter<TileBase>   NextTile = new NodeParameter<TileBase>();
	protected NodeParameter<int>        Speed = new  NodeParameter<int>();
	protected NodeParameter<Stack<TileBase>>      _Path = new NodeParameter<Stack<TileBase>>();
	protected NodeParameter<int>        _MovesLeft = new NodeParameter<int>();
	
	// BASE BEHAVIORS
	protected Task UniversalBehavior;
	/// <summary>
	/// Each of these is built once in Awake and the same instance is reused wherever it appears in
	/// a tree.
	/// </summary>
	protected Task ApprochPlayerMovementBehavior;
	protected Task PatrolMovementBehavior;
	protected Task StunnedBehavior;
	protected Task FearBehavior;
	protected Task ConfusedBehavior;
	protected Task WanderBehavior;
	public EnemyTypeData Metadata;

	public override bool CanBeKnockedBack { get { return true; } }

	public override Direction FacingDirection
	{
		set
		{
			// Values outside 0 to 3 are ignored, leaving both the parameter and the base facing
			// unchanged.
			if ((int)value >= 0 && (int)value <= 3)
			{
				_FacingDirection.Value = value;
				base.FacingDirection = value;    
			}
		}
	}
	

	protected override void Awake()
	{
		// The order matters: each init captures the Task fields as they are at that moment. Wander
		// must exist before Confused and Patrol, and all of these before the universal sequence.
		InitWanderBehavior();
		InitConfusedBehavior();
		InitPatrolBehavior();
		InitApprochPlayerBehavior();
		InitStunnedBehavior();
		InitFearBehavior();
		InitUniversalEnemyBehavior();
		if(UIElement!=null)
		{
			var uiObj = UIElement.SpawnAndAttach(this, UIelementPlacementOffset);
			SpawnedUiCanvasGroup = uiObj.GetComponent<CanvasGroup>();
		}
		// base.Awake runs after the behaviors and UI are created.
		base.Awake();
	}
	

	protected override void Start()
	{
		base.Start();
		if (SpawnedUiCanvasGroup != null)
		{
			// The health bar module is initialized in Start, after base.Start.
			SpawnedUiCanvasGroup.GetComponentInChildren<GridActorHealthBarModule>().Initialize(HealthCtrl);
		}
		// The random direction goes through the validating setter above.
		FacingDirection = Datatypes.RandomDirection();
	}

	public override void UpdateModifiedStats()
	{
		base.UpdateModifiedStats();
		// Copies the modified speed into the node parameter so the movement tasks use the current
		// stat.
		Speed.Value = ModifiedSpeed;
	}

	public void SetUIVisable(bool visible)
	{
		if(SpawnedUiCanvasGroup != null)
		{
			SpawnedUiCanvasGroup.alpha = visible ? 1 : 0;
		}

		if (Inventory != null)
		{
			Inventory.SetVisible(visible);
		}
	}

	public virtual void ResetBehavior()
	{
		
	}

	public override void Initialize(IOccupiable space, EnemyTypeData data, Action<Transform> actorEntrance = null)
	{
		Metadata = data;
		base.Initialize(space, data, actorEntrance);
	}

	public override void Initialize(IOccupiable space, Action<Transform> actorEntrance = null)
	{
		base.Initialize(space, actorEntrance);
		if (CanSpawnWithLoot)
		{
			// Loot is rolled only after base initialization has placed the actor.
			Singleton<LootTableController>.Instance.TryToSpawnLoot(this);
		}
	}

	public override void Death(object source)
	{
		// The killer and the perk store are notified before base.Death runs.
		ProcessDeathSource(source);
		Singleton<PerkStore>.Instance.OnEnemyDefeated(this);

		base.Death(source);
	}

	void ProcessDeathSource(object source)
	{
		// Null or non-GameObject sources are ignored, and a GameObject without an ActorBase
		// credits no one.
		if(source == null || !(source is GameObject))
		{
			return;
		}
		ActorBase src = ((GameObject)source).GetComponent<ActorBase>();
		if(src!=null)
		{
			src.DefeatedEnemy(this);
		}
	}

	void HideHealthBar()
	{
		var healthBar = GetComponentInChildren<HealthBarUi>();
		if(healthBar!=null)
		{
			healthBar.HideHealthBar(0.2f);
		}
	}

	protected void EnemyKilledStateTracking()
	{
		Singleton<SessionController>.Instance.CurrentSession.AddStat(new EnemyKilledSessionStat
		{
			EnemyType = _EnemyTypeData.EnemyType,
		});
		Singleton<ProgressController>.Instance.OnEnemyKilled(_EnemyTypeData.EnemyType);
		Singleton<ProgressController>.Instance.IncrementEnemyKillCount();
	}
	
	protected virtual IEnumerator DeathSequence()
	{
		EnemyKilledStateTracking();

		// Waits until any knockback ends, so the death space is where the actor actually came to
		// rest.
		yield return new WaitUntil(() => !KnockedBack);
		// Falls back to LastSpace when the actor no longer dominates a space.
		var deathSpace = DominateSpace != null ? DominateSpace : LastSpace;
		LeaveAll(false);
		MessageController.SendMessage("gridActorDying", this);
		SetAnimationTrigger(Animator_DeathTriggerName, false);
		SetAnimationTrigger(Animator_DeathTriggerName, false);
		SetAnimationBool(Animator_DeathTriggerName, true);
		// A death tile blocks enemy movement for two turns; a space that isn't a tile gets no
		// status.
		if (deathSpace is TileBase)
		{
			((TileBase)deathSpace).ApplyTileStatus<BlockedEnemyMovementTileStatus>(null, StatusDurationType.Turns, 2);
		}
		// Items drop before the death effect, and Kill runs only after both have finished.
		yield return Inventory.DropItems(deathSpace);
		yield return PlayDeathEffect(deathSpace);
		Kill();
	}

	protected virtual IEnumerator PlayDeathEffect(IOccupiable deathSpace)
	{
		// With no death space no effect plays and the sequence continues straight to Kill.
		if (deathSpace == null)
		{
			yield break;
		}

		Vector3 pos = deathSpace.StandPosition;

		// The particle and shrivel effects run as separate coroutines; this method itself waits
		// only DeathEffectDuration.
		StartCoroutine(PlayDeathParticle(ActorPosition, DeathParticleSpawnOffsetTime));
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.DeathEnemy);
		if (PlayDeathShrival)
		{
			StartCoroutine(PlayDeathShrivalEffect(DeathSliverEffectDelay));
		}
		yield return new WaitForSeconds(DeathEffectDuration);
	}

	IEnumerator PlayDeathParticle(Vector3 pos, float delay)
	{
		EffectExtensions.Spawn(Singleton<EffectFactory>.Instance.DeathEffectb, pos);
		yield return new WaitForSeconds(delay);
	}

	IEnumerator PlayDeathSounds(float delay)
	{
		yield return new WaitForSeconds(delay);
		AudioHelper.PlaySfx(GameInfo.SfxLibrary.DeathEnemy);
	}

	IEnumerator PlayDeathShrivalEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(this.gameObject != null)
		{
			SliverSpriteEffect.StartSliverEffect(this.gameObject, 0, 1, DeathSliverDuration);
		}
	}

	bool IsFirstTurn()
	{
		// True until at least one turn has passed on the current floor.
		return Singleton<TurnController>.Instance.TurnsThisFloor < 1;
	}

	IEnumerator WaitForPlayerToLand()
	{
		yield return new WaitUntilPlayerLanded();
	}

	protected void InitUniversalEnemyBehavior()
	{
		// On a floor's first turn the enemy waits for the player to land and then one more turn.
		// The later branches each run only when their flag or status condition holds.
		UniversalBehavior = new Sequencer(
			new IfTrue(() => IsFirstTurn())
			{
				TrueTask = new Sequencer(
					new PerformCoroutine(WaitForPlayerToLand),
					new WaitTurns(1)
				)
			},
			new IfTrue(() => StunBehavior)
			{
				TrueTask = StunnedBehavior
			},
			new IfTrue(() => !ImmuneToFear)
			{
				TrueTask = FearBehavior
			},
			new IfTrue(() => HasConfusedBehavior)
			{
				TrueTask = ConfusedBehavior
			},
			new IfTrue(() => PatrolBehavior)
			{
				TrueTask = PatrolMovementBehavior
			}
		);
	}

	protected void InitStunnedBehavior()
	{
		// Waits one turn at a time for as long as the stunned status remains.
		StunnedBehavior = new Repeater(
			new WhileTrue(() => ActorStatusFactory.HasActorStatus<StunnedStatus>(this))
			{
				TrueTask = new WaitTurns(1)
			}
		);
	}

	public IEnumerator FearStep()
	{
		// Steps the fear task once per frame until it completes, for callers that need fear
		// movement as a coroutine outside the tree.
		var behavior = FearMovement();
		while(!behavior.HasCompleted())
		{
			behavior.Update();
			yield return new WaitForEndOfFrame();
		}
	}

	public Task FearMovement()
	{
		// The fear source is refreshed before each avoid move, so the enemy flees from where the
		// status source's actor currently stands.
		return new Sequencer(
			new PerformAction(() => UpdateFearStatusParameter()),
			new AvoidPlayerAction(this, FearSource, Speed)
		);
	}

	protected void InitFearBehavior()
	{
		FearBehavior = new Repeater(
			new WhileTrue(() => ActorStatusFactory.HasActorStatus<FearActorStatus>(this))
			{
				TrueTask = FearMovement()
			});
	}

	void UpdateFearStatusParameter()
	{
		FearActorStatus status;
		if(ActorStatusFactory.TryToGetActorStatus<FearActorStatus>(this, out status))
		{
			var ply = status.Source.Get<ActorBase>();
			if(ply != null)
			{
				// This assumes the source actor dominates a tile. If the status has no actor
				// source, FearSource keeps its previous value.
				FearSource.Value = (TileBase)ply.DominateSpace;
			}
		}
		else
		{
			// Without a fear status the source is cleared.
			FearSource.Value = null;
		}
	}

	void InitConfusedBehavior()
	{
		ConfusedBehavior = new Repeater(
			new WhileTrue(() => ActorStatusFactory.HasActorStatus<ConfusedActorStatus>(this))
			{
				TrueTask = WanderBehavior
			}
		);
	}

	protected void InitApprochPlayerBehavior()
	{
		// Moves along a path toward the shared player-tile parameter, using this enemy's Speed
		// parameter.
		ApprochPlayerMovementBehavior = new MoveAlongPath(this, WorldBlackBoard.PlayerTile, Speed, null, false);
	}

	protected virtual void InitWanderBehavior()
	{
		WanderBehavior = new Sequencer(
			new GetRandomReachableTile(this, _PatrolTarget),
			new MoveAlongPath(this, _PatrolTarget, Speed, null, false)
		);
	}

	protected virtual void InitPatrolBehavior()
	{
		// Wanders when a player exists but can't be targeted, or when no unobstructed path to the
		// player exists. With no player it goes straight to the path check.
		PatrolMovementBehavior = new Sequencer(
			new IfTrue(()=> WorldBlackBoard.Player.Value != null && !WorldBlackBoard.Player.Value.CanBeTargeted)
			{
				TrueTask = WanderBehavior,
				FalseTask = new HasUnObstructedPath(this, WorldBlackBoard.PlayerTile)
				{
					FalseTask = WanderBehavior
				}
			}
		);
	}

	
	public virtual float TileMoveDuration
	{
		// Scaled by the turn controller's enemy rate: for example, a base time of 0.2 at a rate of
		// 0.5 gives 0.1 seconds per tile.
		get { return Singleton<GameInfo>.Instance.GameStatsData.BaseEnemyMoveTime * Singleton<TurnController>.Instance.EnemyTurnDurationRate; }
	}
	
	public override IEnumerator PeformMove(TileBase to, Direction direction, bool faceDirection, bool force = false)
	{
		// A blocked move still turns the actor when faceDirection is set but leaves its position
		// unchanged; force skips the check.
		if (!force && !to.CanMoveInto(direction, true))
		{
			if (faceDirection)
			{
				FacingDirection = direction;
			}
			yield break;
		}
		if (faceDirection)
		{
			FacingDirection = direction;
		}
		// Occupancy moves to the destination before the tween, so that tile counts as taken while
		// the actor is still moving.
		LeaveAll();
		Enter(to);
		Animator.SetBool("move", true);
		AudioHelper.PlaySfx(Singleton<GameInfo>.Instance.MainSfxLib.GetMovementStep(Size));
		yield return transform.DOMove(to.StandPosition, TileMoveDuration).WaitForCompletion();
		Animator.SetBool("move", false);
	}
	
	protected override void OnEnterTile(IOccupiable space)
	{
		// A space that isn't a tile clears the current tile, but CurrentSpace still records it.
		if (space is TileBase)
		{
			_CurrentTile.Value = (TileBase) space;
		}
		else
		{
			_CurrentTile.Value = null;
		}
		CurrentSpace.Value = space;
		base.OnEnterTile(space);
	}
}
