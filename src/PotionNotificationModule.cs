/*
 * Shows a potion by parsing the "PotionType" parameter into a PotionType for its setter.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class PotionNotificationModule : NotificationItemModule
{
    public PotionUiSetter Setting;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        var typeStr = notificationData.Parameters.SafeGetValue<string>("PotionType");
        // Enum.Parse is case-sensitive and throws on a null or unknown name.
        var type = (PotionType) System.Enum.Parse(typeof(PotionType), typeStr);
        Setting.PotionType = type;

        base.SetupNotification(notificationData);
    }
}
