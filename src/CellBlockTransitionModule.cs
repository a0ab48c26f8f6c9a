/*
 * Holds cell-block transition notifications under one container and removes them all whenever the
 * module is activated. CellBlockTranstionUiController is the UI controller for this screen.
 */
using DG.Tweening;
using UnityEngine;

public class CellBlockTransitionModule : Module
{
    public Transform CellBlockNotificationContainer;
    protected override void OnActivated()
    {
        ClearNotifications();
    }

    void SpawnNotification(GameObject prefab)
    {
        if(prefab == null)
        {
            return;
        }
        var spawnedNotification = Instantiate(prefab) as GameObject;
        spawnedNotification.transform.SetParent(CellBlockNotificationContainer);
        // SetParent keeps world position, rotation and scale by default, so the scale is reset to
        // keep the prefab's size under a scaled canvas.
        spawnedNotification.transform.localScale = Vector3.one;
    }

    void ClearNotifications()
    {
        foreach (Transform child in CellBlockNotificationContainer)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}

public class CellBlockTranstionUiController : UiController<CellBlockTranstionUiController>
{

}
