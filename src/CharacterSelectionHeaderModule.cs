/*
 * Fills the selection header with the avatar's name, prisoner number and happy portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionHeaderModule : Module
{
    public Text NameText;
    public Text PrisonerNumberText;

    public Image PortraitImage;

    public void InitForPrisoner(PlayerAvatarData avatarData)
    {
        NameText.text           = avatarData.AvatarName;
        PrisonerNumberText.text = avatarData.PrisonerNumber;
        PortraitImage.sprite    = avatarData.HappyPortrait;
    }
}
