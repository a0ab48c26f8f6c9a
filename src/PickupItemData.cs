/*
 * Links a pickup item type to its inventory prefab, grid prefab and UI sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PickupItemData" , menuName = "Data/Pickup Item") ]
public class PickupItemData : ScriptableObject
{
    public PickupItemType PickupType;
    public GameObject InventoryAsset;
    public GameObject GridAsset;
    public Sprite UiSprite;
}
