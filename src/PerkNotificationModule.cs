/*
 * Notification that shows the image and name of the enabled perk whose Id matches the "PerkId"
 * parameter.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PerkNotificationModule : NotificationItemModule
{
    public Image PerkImage;
    public Text PerkNameText;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        var perkId = notificationData.Parameters.SafeGetValue<string>("PerkId");
        
        var perk = Singleton<PerkStore>.Instance.EnabledPerkPool.FirstOrDefault((p) => p.Id == perkId);

        PerkImage.sprite = perk.PerkImage;
        PerkNameText.text =  perk.PerkName;
        
        // The perk fields are set before the base setup starts the grow-in and countdown.
        base.SetupNotification(notificationData);
    }
}
