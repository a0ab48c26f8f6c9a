/*
 * Inspector asset mapping each highlight type to its prefab through GetAsset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Tile Highlight Data", menuName ="Data/Tile Highlight Data")]
public class TileHighlightEffectData : ScriptableObject
{
    /// <summary>
    /// The static Types list holds Danger and Debug only, so anything iterating it skips Player.
    /// </summary>
    public static List<Type> Types = new List<Type>() {Type.Danger, Type.Debug};
    public enum Type { Danger, Player, Debug }

    public GameObject DangerHighlightAsset;
    public GameObject ActorIndicatorAsset;
    public GameObject DebugHighlightAsset;

    public GameObject GetAsset(Type highlightType)
    {
        switch (highlightType)
        {
            case Type.Danger:
                return DangerHighlightAsset;
            case Type.Debug:
                return DebugHighlightAsset;
            case Type.Player:
                return ActorIndicatorAsset;
            // Values outside the enum, cast from integers, return null; an unassigned slot also
            // returns null.
            default:
                return null;
        }
    }
}
