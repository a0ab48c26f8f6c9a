/*
 * Collects pop-up notifications and hands their display to the notification canvas. A notification
 * is built from a prefab and JSON parameters with a duration, appended to PendingNotifications,
 * and then a canvas refresh is requested. Dismissing goes through the canvas, by type or all at
 * once.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class NotificationController : Singleton<NotificationController>
{
    public enum NotifcationType
    {
        Unlockable,
        CharacterUnlock,
        FirstPotion,
        RevealedPotion,
        Quip
    }

    public class NotificationData
    {
        public NotifcationType Type;
        public float Duration;
        public bool Displayed;
        public NotificationItemModule NotifcationPrefab;
        public JObject Parameters;
    }

    public List<NotificationData> PendingNotifications = new List<NotificationData>();

    public float NotificationDuration = 2f;

    public UnlockableNotificationItemModule UnlockableNotificationPrefab;
    public UnlockedCharacterNotificationItemModule CharacterUnlockNotificationPrefab;

    public UnlockableNotificationItemModule FirstPotionNotificationPrefab;

    public PotionNotificationModule RevealedPotionNotificationPrefab;
    public PotionNotificationModule UnlockedPotionNotificationPrefab;

    public PerkNotificationModule PerkUnlockNoticiationPrefab;

    /// <summary>
    /// Quip has no case and returns null, so adding a Quip by type is silently dropped. The
    /// unlocked-potion and perk prefabs are reachable only through the prefab overload.
    /// </summary>
    private NotificationItemModule GetNotificationPrefab(NotifcationType type)
    {
        switch (type)
        {
            case NotifcationType.Unlockable:
                return UnlockableNotificationPrefab;
            case NotifcationType.CharacterUnlock:
                return CharacterUnlockNotificationPrefab;
            case NotifcationType.FirstPotion:
                return FirstPotionNotificationPrefab;
            case NotifcationType.RevealedPotion:
                return RevealedPotionNotificationPrefab;
        }

        return null;
    }

    public void ClearNotifications(NotifcationType type)
    {
        NotificationUiController.Instance.NotificationManagerCanvas
            .Dismiss(type);
    }

    public void AddNotification(NotifcationType notificationType, JObject parameters, float duration = 0)
    {
        AddNotification(GetNotificationPrefab(notificationType), parameters, duration);
    }

    public void AddNotification(NotificationItemModule notificationPrefab, JObject parameters, float duration = 0)
    {
        // A missing prefab is ignored, and nothing is queued.
        if (notificationPrefab == null)
            return;

        PendingNotifications.Add(new NotificationData
        {
            Type = notificationPrefab.Type,
            Parameters = parameters,
            Duration = duration <= 0 ? NotificationDuration : duration,
            NotifcationPrefab = notificationPrefab
        });
        // The canvas is refreshed after every single add.
        UpdateNotificationUi();
    }

    public void ClearNotifications()
    {
        // PendingNotifications itself is not modified here.
        NotificationUiController.Instance.NotificationManagerCanvas.DismissAll();
    }

    public void UpdateNotificationUi()
    {
        NotificationUiController.Instance.NotificationManagerCanvas.RefreshNotifications();
    }
}
