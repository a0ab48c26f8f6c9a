/*
 * Shows the data's message and destroys its own object once DisplayTime seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationModule : Module
{
    public Text MessageText;

    public void Initialize(NotificationData notificationData)
    {
        MessageText.text = notificationData.Message;
        Destroy(gameObject, notificationData.DisplayTime);
    }
}
