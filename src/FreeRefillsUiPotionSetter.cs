/*
 * Marks the free-refills badge on a potion bottle. Its callers show it by activating its object
 * when the bottle holds more than one drink and hide it otherwise.
 */
using UnityEngine;

public class FreeRefillsUiPotionSetter : MonoBehaviour
{
}
