/*
 * Shows the player's attack power when the journal opens, or "0" when there is no player.
 */
using UnityEngine.UI;

public class JournalUIAttackPowerModule : Module
{
    public Text ValueText;

    protected override void OnActivated()
    {
        UpdateValues();
        base.OnActivated();
    }

    private void UpdateValues()
    {
        ValueText.text = GameInfo.Player == null ? "0" : GameInfo.Player.AttackPower.ToString();
    }
}
