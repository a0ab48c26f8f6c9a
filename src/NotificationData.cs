/*
 * Message text and display time for a UI notification; the time defaults to 2.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Notifcation" , menuName = "UI/Notification") ]
public class NotificationData : ScriptableObject
{
    public string Message;
    public float DisplayTime = 2;
}
