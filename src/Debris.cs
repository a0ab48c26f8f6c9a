/*
 * A blocking enemy that never reports dying and is destroyed by any damage, except damage from the
 * player when CanBeDamagedByPlayer is false.
 */
using System.Collections;
using UnityEngine;

public class Debris : GridEnemyController
{
	public bool CanBeDamagedByPlayer;
	public override bool IsDieing()
	{
		return false;
	}

	public override bool BlocksMovement()
	{
		return true;
	}

	public override IEnumerator TakeDamage(GameObject source, int amount, Direction direction, int knockbackPower)
	{
		if (!CanBeDamagedByPlayer && source.GetComponent<GridPlayerController>() != null)
		{
			yield break;
		}
		Destroy(gameObject);
	}

}
