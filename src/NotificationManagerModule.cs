/*
 * Spawns an item prefab for each pending notification not yet displayed, and dismisses spawned
 * items, all or by type, under NotificationContainer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NotificationManagerModule : Module
{
    public Transform NotificationContainer;

    public void DismissAll()
    {
        // Items already shrinking ignore the call.
        foreach (var item in NotificationContainer.GetComponentsInChildren<NotificationItemModule>())
            item.DismissNotification();
    }

    public void Dismiss(NotificationController.NotifcationType type)
    {
        var items = NotificationContainer.GetComponentsInChildren<NotificationItemModule>()
            .Where(t => t.Type == type);
        foreach (var item in items)
            item.DismissNotification();
    }

    public void RefreshNotifications()
    {
        // SetupNotification marks each data displayed, so refreshing again does not spawn
        // duplicates.
        foreach (var notificationData in NotificationController.Instance.PendingNotifications.Where(n => !n.Displayed)
        )
        {
            SpawnNotificationItem(notificationData);
        }
    }

    private void SpawnNotificationItem(NotificationController.NotificationData notificationData)
    {
        var notifcation = GameObject.Instantiate(notificationData.NotifcationPrefab);
        // SetParent keeps world scale by default, so the local scale is reset to one afterwards.
        notifcation.transform.SetParent(NotificationContainer);
        notifcation.transform.localScale = Vector3.one;
        notifcation.SetupNotification(notificationData);
    }
}
