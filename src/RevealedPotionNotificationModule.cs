/*
 * Shows a revealed potion by parsing the "PotionType" parameter into a PotionType for its setter.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class RevealedPotionNotificationModule : NotificationItemModule
{
    public PotionUiSetter Setting;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        var typeStr = notificationData.Parameters.SafeGetValue<string>("PotionType");
        // The name must match an enum member exactly; a null or unknown name throws.
        var type = (PotionType) System.Enum.Parse(typeof(PotionType), typeStr);
        Setting.PotionType = type;

        base.SetupNotification(notificationData);
    }
}
