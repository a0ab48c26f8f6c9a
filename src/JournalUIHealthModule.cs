/*
 * Shows the player's current and maximum health when the journal opens; without a player, both
 * texts keep their previous values.
 */
using UnityEngine.UI;

public class JournalUIHealthModule : Module
{
    public Text ValueText;
    public Text TotalText;

    protected override void OnActivated()
    {
        UpdateValues();
        base.OnActivated();
    }

    private void UpdateValues()
    {
        var player = GameInfo.Player;
        if (player == null)
        {
            return;
        }
        
        ValueText.text = player.HealthCtrl.HealthPoints.value.ToString();
        TotalText.text = player.HealthCtrl.HealthPoints.max.ToString();
    }
}
