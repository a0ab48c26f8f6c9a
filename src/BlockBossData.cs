/*
 * A boss entry: a name and its asset prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BlockBossData", menuName = "Actors/Boss")]
public class BlockBossData : ScriptableObject
{
    public string Name;
    public GameObject Asset;
}
