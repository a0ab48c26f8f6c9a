/*
 * Base component for items held in an inventory. It has empty hooks for being added and removed,
 * and shows or hides itself through its child sprite controllers.
 */
using UnityEngine;
public class InventoryItem : MonoBehaviour {
    public GridSpriteController[] SpriteControllers {
        get {
            // Searched again on every access, inactive children included, so newly added children
            // are picked up.
            return GetComponentsInChildren<GridSpriteController>(true);
        }
    }
    public PlacedObjectType PickupType;
    public bool Dropping;
    public bool DropWhenKilled = true;

    public void SetVisible(bool visible)
    {
        foreach(GridSpriteController controller in this.SpriteControllers)
        {
            controller.SetVisible(visible);
        }
    }

    public virtual void OnAddedToInventory() {

    }

    public virtual void OnRemovedFromInventory() {

    }
}
