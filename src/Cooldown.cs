/*
 * Counts a cooldown down in turns. Initialize must be called first so that each new-turn event
 * reaches OnNewTurn. Activate loads CooldownTime, and every turn after that decrements it until
 * OnCooldown turns false.
 */
using UnityEngine;
[System.Serializable]
public class Cooldown {

    public bool OnCooldown = false;

    public int CooldownTime = 0;
    
    private int _TurnsLeftOnCooldown = 0;

    public void ClearCooldown()
    {
        _TurnsLeftOnCooldown = 0;
        OnCooldown = false;
    }
    
    public void Initialize()
    {
        Singleton<TurnController>.Instance.OnNewTurnEvent += OnNewTurn;
    }
    
    /// <summary>
    /// With CooldownTime 2: Activate sets 2, the next turn leaves 1 and it is still on cooldown,
    /// and the turn after that reaches 0 and clears it. With CooldownTime 0, the cooldown lasts
    /// only until the next turn event.
    /// </summary>
    public void Activate() {
        _TurnsLeftOnCooldown = CooldownTime;

        OnCooldown = true;
    }

    private void OnNewTurn(int turnNumber) {
        if (OnCooldown) {
            _TurnsLeftOnCooldown--;
        }

        // Recomputed on every turn, so a counter at zero or below always leaves OnCooldown false.
        OnCooldown = _TurnsLeftOnCooldown > 0;
    }
}
