/*
 * Shows the notifications UI at Start and looks up the manager module on the active canvas group
 * at each read.
 */
using UnityEngine;

public class NotificationUiController : UiController<NotificationUiController>
{
    public NotificationManagerModule NotificationManagerCanvas
    {
        get
        {
            return ActiveCanvasGroup.GetComponent<NotificationManagerModule>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SetVisable(true);
    }
}
