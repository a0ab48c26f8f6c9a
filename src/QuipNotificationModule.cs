/*
 * Shows the "Text" parameter in lower case, converted with the current culture, before the base
 * setup runs.
 */
using _DataPersistance.Plunge.Online;
using UnityEngine;
using UnityEngine.UI;

public class QuipNotificationModule : NotificationItemModule
{
    public Text QuipText;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        QuipText.text = notificationData.Parameters.SafeGetValue<string>("Text").ToLower();

        base.SetupNotification(notificationData);
    }
}
