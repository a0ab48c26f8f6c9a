/*
 * Spawns a UI prefab as a child of a grid actor, placed at its own offset plus the offset given by
 * the caller.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ActorUIInstance", menuName = "Data/Actor/UI Instance")]
public class ActorUiInstanceData : ScriptableObject
{
    public Vector3 Offset;
    public GameObject UIAsset;

    public GameObject SpawnAndAttach(IGridActor actor, Vector3 localOffset)
    {
        // Parenting to the actor's transform makes the localPosition below relative to the actor.
        var instance = Instantiate(UIAsset, actor.transform);
        instance.transform.localPosition = Offset + localOffset;
        instance.name = "UI";
        return instance;
    }
}
