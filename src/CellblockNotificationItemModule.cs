/*
 * Notification that shows its "Text" parameter in PrefixText before the base setup grows it in and
 * starts its countdown.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class CellblockNotificationItemModule : NotificationItemModule
{
    public Text PrefixText;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        PrefixText.text = notificationData.Parameters.SafeGetValue<string>("Text");

        base.SetupNotification(notificationData);
    }
}
