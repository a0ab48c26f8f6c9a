/*
 * Shows the player avatar's journal portrait and name on activation; without a player, the
 * previous portrait and name stay.
 */
using UnityEngine.UI;

public class JournalUIProfileModule : Module
{
    public Image PortraitImage;
    public Text Name;

    protected override void OnActivated()
    {
        UpdateProfile();
        base.OnActivated();
    }

    private void UpdateProfile()
    {
        if (GameInfo.Player == null)
        {
            return;
        }
        var player = GameInfo.Player;
        var avatarData = player.AvatarData;

        PortraitImage.sprite = avatarData.JournalPortrait;
        Name.text = avatarData.AvatarName;
    }
}
