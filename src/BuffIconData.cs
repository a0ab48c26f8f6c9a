/*
 * Holds the sprite shown as a buff's icon.
 */
#region

using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "BuffIconType", menuName = "Data/BuffIcon")]
public class BuffIconData : ScriptableObject
{
    public Sprite BuffIconSprite;
}
