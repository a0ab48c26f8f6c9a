/*
 * Exposes an Inventory together with the holder's Unity Transform.
 */
using UnityEngine;

public interface IInventoryHolder
{
    Inventory Inventory { get; }
    Transform transform { get; }
}
