/*
 * Inventory item subtype that adds nothing and is told apart only by its type.
 */
using UnityEngine;

public class KeyInventoryItem : InventoryItem {
	
}
