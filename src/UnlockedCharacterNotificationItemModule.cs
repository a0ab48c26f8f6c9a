/*
 * Shows the name and happy portrait of the player avatar whose Id equals the "UnlockableId"
 * parameter.
 */
using System.Linq;
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class UnlockedCharacterNotificationItemModule : NotificationItemModule
{
    public Text CharacterNameText;
    public Image PoritraitImage;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        var characterId = notificationData.Parameters.SafeGetValue<string>("UnlockableId");
        var playerCharacter = Singleton<ActorFactory>.Instance.PlayerAvatars.FirstOrDefault((p) => p.Id.Equals(characterId));
        if (playerCharacter == null)
        {
            // With no matching avatar the item is dismissed before base setup, so its countdown
            // never starts and it just shrinks away.
            DismissNotification();
            return;
        }
        
        CharacterNameText.text = playerCharacter.AvatarName;
        PoritraitImage.sprite = playerCharacter.HappyPortrait;

        base.SetupNotification(notificationData);
    }
}
