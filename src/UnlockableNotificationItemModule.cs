/*
 * Shows the "UnlockText" parameter when the data carries parameters; otherwise the prefab's text
 * stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockableNotificationItemModule : NotificationItemModule
{
    public Text UnlockableText;

    public override void SetupNotification(NotificationController.NotificationData notificationData)
    {
        if (notificationData.Parameters != null)
            UnlockableText.text = notificationData.Parameters.SafeGetValue<string>("UnlockText");
        base.SetupNotification(notificationData);
    }
}
