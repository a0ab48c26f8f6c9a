/*
 * Friendly in-world actor that never dies and removes itself at Start if the leaderboard is
 * disabled; hitting it opens the streak leaderboard instead of dealing damage.
 */
using System.Collections;
using UnityEngine;

public class StreakLeaderBoardInvocationActor : InteractableActor
{
    public override bool CanBeTeleported => false;
    public override bool Friendly => true;
    public override bool IgnoreRangedAttacks => true;
    public override bool CanBeAttacked => true;

    public override bool IsDieing()
    {
        return false;
    }

    protected void Start()
    {
        if (!ProgressController.Instance.LeaderBoardEnabled)
            Kill();
    }
    
    public override IEnumerator ApplyDamage(int amount, object source, Direction direction = Direction.None,
        DamageType damageType = DamageType.Normal)
    {
        // The damage amount is ignored; any hit only opens the leaderboard.
        MasterGameStateController.Instance.OpenStreakLeaderboard();
        yield break;
    }

    protected override void Interact()
    {
    }
}
