/*
 * Runs one pop-up notification: setup stores the shared data, marks it displayed and grows the
 * item in; Update counts its Duration down and dismissal shrinks and destroys it. Subclasses fill
 * their fields, then call the base setup.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class NotificationItemModule : MonoBehaviour
{
    public NotificationController.NotifcationType Type;
    public float ShinkExpandTime = 0.25f;

    protected NotificationController.NotificationData _NotificationData;

    private bool _Dismissing = false;

    private float SfxVolumne = 0.4f;

    public void Update()
    {
        if (_NotificationData == null)
            return;

        // Counts down on the shared data itself; Duration 3 at 60 fps reaches zero after about 180
        // frames.
        _NotificationData.Duration -= Time.deltaTime;

        if (_NotificationData.Duration <= 0)
            DismissNotification();
    }

    public virtual void SetupNotification(NotificationController.NotificationData notificationData)
    {
        _NotificationData = notificationData;
        ResizeContent();
        _NotificationData.Displayed = true;
        ExpandNotification();
    }

    protected void ExpandNotification()
    {
        var layoutElement = GetComponent<LayoutElement>();
        // The current minHeight is the target, zeroed first so the item grows from nothing.
        var minSize = layoutElement.minHeight;
        layoutElement.minHeight = 0;

        DOTween.Sequence()
            .Append(GetComponent<LayoutElement>().DOMinSize(new Vector2(0, minSize), ShinkExpandTime)).Play();

        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiOpenMenu, false, SfxVolumne);
    }

    protected void ResizeContent()
    {
    }
    public void DismissNotification()
    {
        // Update calls this every frame after Duration runs out, so the flag stops repeats.
        if (_Dismissing)
            return;

        _Dismissing = true;
        AudioHelper.PlaySfx(GameInfo.SfxLibrary.UiCloseMenu, false, SfxVolumne);
        NotificationController.Instance.PendingNotifications.Remove(_NotificationData);

        DOTween.Sequence()
            .Append(GetComponent<LayoutElement>().DOMinSize(new Vector2(0, 0), ShinkExpandTime))
            .AppendCallback(() => { Destroy(gameObject); })
            .Play();
    }
}
