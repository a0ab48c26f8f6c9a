/*
 * Spawns a drawer prefab under NotificationTransform for each shown notification and destroys
 * every NotificationModule beneath it on Clear.
 */
using UnityEngine;

public class NotificationCenterModule : Module
{
    public Transform NotificationTransform;
    public GameObject NotificationDrawerPrefab;

    /// <summary>
    /// Searched anew on every read.
    /// </summary>
    public NotificationModule[] Items => NotificationTransform.GetComponentsInChildren<NotificationModule>();

    public void Clear()
    {
        foreach (NotificationModule item in Items)
        {
            // Destroy takes effect at frame end, so Items still lists these objects until then.
            Destroy(item.gameObject);
        }
    }

    public void ShowNotification(NotificationData notification)
    {
        CreateDrawer(notification);
    }

    private void CreateDrawer(NotificationData notificationData)
    {
        Instantiate(NotificationDrawerPrefab, NotificationTransform);
    }
}
